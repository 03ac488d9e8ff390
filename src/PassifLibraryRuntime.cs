using UnityEngine;
using System.Collections.Generic;

public class PassifLibraryRuntime:MonoBehaviour
{
  static PassifContainerList library;
  static List<PassifContainer> availableCorrupted;
  static List<PassifContainer> availableTechnologic;
  /// <summary>
  /// Loads the passive list and refills the corrupted and the technologic pick pools; returns false
  /// when the resource is missing.
  /// </summary>
  public static bool InitLibrary()
  {
    library = Resources.Load("PASSIF_CONTAINER_LIST") as PassifContainerList;
    if (library == null)
    {
      return false;
    }
    availableCorrupted = library.containers.FindAll(c => c.isCorrupted);
    availableTechnologic = library.containers.FindAll(c => !c.isCorrupted);
    return library != null;
  }

  /// <summary>
  /// Removes and returns a random entry; when the list runs empty it is refilled with the library's
  /// containers of the same kind. Returns null for null or empty input.
  /// </summary>
  static PassifContainer PullRandomIn(List<PassifContainer> list)
  {
    if (list != null && list.Count > 0)
    {
      PassifContainer passif = list[Random.Range(0, list.Count)];
      list.Remove(passif);
      if (list.Count == 0)
      {
        list.AddRange(library.containers.FindAll(c => c.isCorrupted == passif.isCorrupted));
      }
      return passif;
    }
    return null;
  }



  public static PassifContainer GetRandomCorrupted()
  {
    return PullRandomIn(availableCorrupted);
  }

  public static PassifContainer GetRandomTechnologic()
  {
    return PullRandomIn(availableTechnologic);
  }

}

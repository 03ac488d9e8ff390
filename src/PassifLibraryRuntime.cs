using UnityEngine;
using System.Collections.Generic;

public class PassifLibraryRuntime:MonoBehaviour
{
  static PassifContainerList library;
  static List<PassifContainer> available;
  static List<PassifContainer> availableTechnologic;
  /// <summary>
  /// Loads the passive list and refills the pick pool; returns false when the resource is missing.
  /// </summary>
  public static bool InitLibrary()
  {
    library = Resources.Load("PASSIF_CONTAINER_LIST") as PassifContainerList;
    if (library == null)
    {
      return false;
    }
    available = new List<PassifContainer>(library.containers);
    return library != null;
  }

  /// <summary>
  /// Removes and returns a random entry; when the list runs empty the shared pool is refilled from
  /// the library. Returns null for null or empty input.
  /// </summary>
  static PassifContainer PullRandomIn(List<PassifContainer> list)
  {
    if (list != null && list.Count > 0)
    {
      PassifContainer passif = list[Random.Range(0, list.Count)];
      list.Remove(passif);
      if (list.Count == 0)
      {
        available = new List<PassifContainer>(library.containers);
      }
      return passif;
    }
    return null;
  }



  public static PassifContainer GetRandomCorrupted()
  {
    return PullRandomIn(available);
  }

  public static PassifContainer GetRandomTechnologic()
  {
    return PullRandomIn(available);
  }

}

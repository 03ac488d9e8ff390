/*
 * Asset holding a list of passive containers; the constructor makes sure the list starts non-null
 * and empty.
 */
using UnityEngine;
using System.Collections.Generic; 

public class PassifContainerList : ScriptableObject
{    
    public List<PassifContainer>        containers;

    public PassifContainerList()
    {
        containers = new List<PassifContainer>();
    }

}

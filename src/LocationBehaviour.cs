using System;
using CatchThePhantom.Core.Maps;
using CatchThePhantom.Core.Maps.MapStructures;
using UnityEngine;

public class LocationBehaviour : MonoBehaviour
{
    public Site Site { get; set; }

    public string Number { get
    {
        // The part of the object name after the first underscore; a name with no underscore
        // returns the whole name.
        return name.Substring(name.IndexOf("_", StringComparison.Ordinal) + 1);
    }
        
    }

    /// <summary>
    /// A LocationTypes transportu, ktory toto Miesto vyuziva/
    /// </summary>
    public PlayerGameObject.TransportType LocationType
    {
        // The site's transport flags are cast straight to the enum, so the bit values on both
        // sides must agree.
        get { return (PlayerGameObject.TransportType)Site.TransportTypesFlags; }
    }

    // Use this for initialization

    private void Start()
    {
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using CatchThePhantom.Core.Game;
using UnityEngine;

/// <summary>
/// Logicka reprezentacia nejakej cesty na mape
/// </summary>
public class RoadBehaviour : MonoBehaviour
{
    /// <summary>
    /// Materialy ciar, poradie v poli je podla typu dopravy nasho enuma
    /// </summary>
    public Material[] LineMaterials;

    /// <summary>
    /// Reprezenentuje GameObject samotnej cesty medzi lokaciami ...
    /// </summary>
    public GameObject RoadGameObject;

    #region types

    /// <summary>
    /// A road draws up to three lines, one per slot; a slot with no transport type is not drawn.
    /// </summary>
    public TransportMeaningEnum FirstSlotType;
    public TransportMeaningEnum SecondSlotType;
    public TransportMeaningEnum ThirdSlotType;

    #endregion

    #region bodka cesty no. 1

    /*
     *    Riadiace body ciest ... body ktore v sebe definuju priebeh danej cesty 
     */

    public GameObject[] FirstSlotPoints;
    protected List<GameObject> FirstSlotRingGameObjects;

    #endregion

    #region 2nd slot

    public GameObject[] SecondSlotPoints;
    protected List<GameObject> SecondSlotRingGameObjects;

    #endregion

    #region 3rd slot

    public GameObject[] ThirdSlotPoints;
    protected List<GameObject> ThirdSlotRingGameObjects;

    #endregion

    /// <summary>
    /// Mesh valca, z ktoreho sa sklada ciara cesty
    /// </summary>
    public Mesh CylinderMesh;

    public float Radius = .7f;

    // Use this for initialization

    private void Start()
    {
        FirstSlotRingGameObjects = new List<GameObject>();
        SecondSlotRingGameObjects = new List<GameObject>();
        ThirdSlotRingGameObjects = new List<GameObject>();

        // The rings are created once here; Update only moves and stretches them.
        if(FirstSlotType != TransportMeaningEnum.NoTransportType)
        MakeRingObjectsForPoints(FirstSlotPoints, FirstSlotRingGameObjects, GetMaterialForTransportType(FirstSlotType));

        if (SecondSlotType != TransportMeaningEnum.NoTransportType)
            MakeRingObjectsForPoints(SecondSlotPoints, SecondSlotRingGameObjects, GetMaterialForTransportType(SecondSlotType));

        if (ThirdSlotType != TransportMeaningEnum.NoTransportType)
            MakeRingObjectsForPoints(ThirdSlotPoints, ThirdSlotRingGameObjects, GetMaterialForTransportType(ThirdSlotType));
    }

    /// <summary>
    /// The transport type picks the material by index, Type1 to element 0; other types take the
    /// first material.
    /// </summary>
    private Material GetMaterialForTransportType(TransportMeaningEnum transportType)
    {
        try
        {
            switch (transportType)
            {
                case TransportMeaningEnum.Type1:
                    return LineMaterials[0];

                case TransportMeaningEnum.Type2:
                    return LineMaterials[1];

                case TransportMeaningEnum.Type3:
                    return LineMaterials[2];

                case TransportMeaningEnum.Type4:
                    return LineMaterials[3];

                case TransportMeaningEnum.Type5:
                    return LineMaterials[4];

                case TransportMeaningEnum.Type6:
                    return LineMaterials[5];

                default:
                    return LineMaterials.FirstOrDefault();
            }
        }
        catch (IndexOutOfRangeException)
        {
            return LineMaterials.FirstOrDefault();
        }
    }

    /// <summary>
    /// Creates one ring per control point: a wrapper under the road, holding a cylinder raised one
    /// unit.
    /// </summary>
    private void MakeRingObjectsForPoints(GameObject[] points, List<GameObject> ringGameObjects, Material material)
    {
        for (int i = 0; i < points.Length; i++)
        {
            //create wrapper GameObject

            GameObject wrapper = new GameObject();
            wrapper.name = "Connecting ring #" + i;

            if (RoadGameObject != null)
            {
                wrapper.transform.parent = this.RoadGameObject.transform;
            }
            else
            {
                wrapper.transform.parent = this.gameObject.transform;
            }
            

            //then create cylinder ...
            GameObject ringGameObject = new GameObject();
            ringGameObject.transform.parent = wrapper.transform;
            

            //pridam wrapper do zoznamu ring gameobjektov
            ringGameObjects.Add(wrapper);

            ringGameObject.transform.localPosition = new Vector3(0f, 1f, 0f);

            //SCALE
            //x z y
            ringGameObject.transform.localScale = new Vector3(Radius, 1, Mathf.Min(Radius / 2, 0.15f));

            //pribalim este ringgameobjektu mesh
            var filter = ringGameObject.AddComponent<MeshFilter>();
            filter.mesh = CylinderMesh;

            //vratim mu este renderer componentu a pridam mu renderovaci material
            var renderer = ringGameObject.AddComponent<MeshRenderer>();
            renderer.material = material; // podla toho, ake spojenie tam je, mat. recolorujem
        }
    }

    /// <summary>
    /// Each wrapper is placed on its point, stretched and turned toward the next point; the last
    /// one is hidden.
    /// </summary>
    private void DrawLineForSlot(GameObject[] points, List<GameObject> ringGameObjects)
    {
        GameObject previousPointGameObject = null;
        GameObject nextPoinGameObject = null;

        for (int i = 0; i < points.Length; i++)
        {
            if (i + 1 == points.Length)
            {
                nextPoinGameObject = null;
            }
            else
            {
                nextPoinGameObject = points[i + 1];
            }

            //ring objekt vzdy nastavim na poziciu prislusneho bodu
            ringGameObjects[i].transform.position = points[i].transform.position;

            //ak sie next element existuje, najdem pomedzi nimi strednu hodnotu a nastavim ja ako velkost
            //a prerotujem podla medzibodu ...
            if (nextPoinGameObject != null)
            {
                // The cylinder mesh is taken to be two units tall, so half the gap spans it;
                // points 6 apart give a height of 3.
                var height = 0.5f * Vector3.Distance(points[i].transform.position, nextPoinGameObject.transform.position);
                ringGameObjects[i].transform.localScale = new Vector3(ringGameObjects[i].transform.localScale.x, height, ringGameObjects[i].transform.localScale.z);
            }
            else //ak item neexistuje tak ring gameobjekt vypnem ak existoval bo iba jeden point ..
            {
                ringGameObjects[i].gameObject.SetActive(false);
            }


            if (nextPoinGameObject != null)
            {
                ringGameObjects[i].transform.LookAt(nextPoinGameObject.transform, Vector3.up);
                // LookAt aims the z axis, and this turn lines the cylinder's long axis up with the
                // segment.
                ringGameObjects[i].transform.rotation *= Quaternion.Euler(90, 0, 0); //otocim o 90 stupnov, ak geom cilindra a rotacia sa nezhodovali
            }

            previousPointGameObject = points[i];
        }
    }

    /// <summary>
    /// Lines are rebuilt every frame so that they follow control points when those move.
    /// </summary>
    private void Update()
    {
        if(FirstSlotType != TransportMeaningEnum.NoTransportType)
        DrawLineForSlot(FirstSlotPoints, FirstSlotRingGameObjects);

        if (SecondSlotType != TransportMeaningEnum.NoTransportType)
            DrawLineForSlot(SecondSlotPoints, SecondSlotRingGameObjects);

        if (ThirdSlotType != TransportMeaningEnum.NoTransportType)
            DrawLineForSlot(ThirdSlotPoints, ThirdSlotRingGameObjects);
    }
}

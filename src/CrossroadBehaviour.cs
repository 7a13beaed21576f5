using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CatchThePhantom.Core.Game;
using UnityEngine.UI;
using Object = System.Object;

/// <summary>
/// Skript pro haldování s chováním značek typů dopravních prostředků na podkladu spojů mapy
/// </summary>
public class CrossroadBehaviour : MonoBehaviour
{
    /// <summary>
    /// Pole určující všechny druhy materiálů
    /// </summary>
    public Material[] LineMaterials;

    /// <summary>
    /// Odkaz na objekt cesty, kterého je podmnožinou tato skripta
    /// </summary>
    public GameObject RoadGameObject;

    /// <summary>
    /// Pole určující která místa ukazatelů dopravního prostředku prvního typu se bude vyskytovat
    /// </summary>
    public int[] TransportType1Slots;

    /// <summary>
    /// Pole určující která místa ukazatelů dopravního prostředku prvního typu se bude vyskytovat
    /// </summary>
    public int[] TransportType2Slots;

    /// <summary>
    /// Pole určující která místa ukazatelů dopravního prostředku prvního typu se bude vyskytovat
    /// </summary>
    public int[] TransportType3Slots;

    /// <summary>
    /// Pole obsahující odkazy na všech 6 pozic transportačních typů (polohy [všech] typů 1-6)
    /// Pole má v první pozici hodnotu 1, v druhé 2, atd. Jednoduchá optimalizace přístupu přes
    /// pozice (poloha na ose x) na ukazatelích dopravních prostředků s ohledem na jejich typy.
    /// </summary>
    public GameObject[] SlotPoints;

    /// <summary>
    /// Vektor obsahující odkaz na každý 3D objekt značky přiřazen v RingGameObject[0] a TransportType1Slots[0]
    /// příp. RingGameObject[1] a TransportType1Slots[1] nebo RingGameObject[1] a TransportType1Slots[0].
    /// Vektor odkazuje na ukazatel dopravního prostředku typu 1.
    /// </summary>
    protected List<GameObject> Type1RingGameObjects;

    /// <summary>
    /// Vektor obsahující odkaz na každý 3D objekt značky přiřazen v RingGameObject[0] a TransportType1Slots[0]
    /// příp. RingGameObject[1] a TransportType1Slots[1] nebo RingGameObject[1] a TransportType1Slots[0].
    /// Vektor odkazuje na ukazatel dopravního prostředku typu 2.
    /// </summary>
    protected List<GameObject> Type2RingGameObjects;

    /// <summary>
    /// Vektor obsahující odkaz na každý 3D objekt značky přiřazen v RingGameObject[0] a TransportType1Slots[0]
    /// příp. RingGameObject[1] a TransportType1Slots[1] nebo RingGameObject[1] a TransportType1Slots[0].
    /// Vektor odkazuje na ukazatel dopravního prostředku typu 3.
    /// </summary>
    protected List<GameObject> Type3RingGameObjects;

    /// <summary>
    /// Odkaz na objekt na scéně, který má zatím nevysvětlitelné funkce - teoreticky má být všude tam, kde míří šipky ukazatelů
    /// </summary>
    public GameObject MainPoint;

    /// <summary>
    /// Odkaz na objekt válce na scéně, který je dočasně schovaný, ale měl by jít vidět jen na dvou
    /// místech: v editoru nebo v referenci na všechny instance přiřazen místo kosočtverce
    /// </summary>
    public Mesh CylinderMesh;

    /// <summary>
    /// Průměr válce Ukazatele dopravního prostředku, nejlépě nechat defaultní hodnotu.
    /// </summary>
    public float Radius = 0.3f;

    /// <summary>
    /// Metoda spouštěna na začátku
    /// Metoda inicializující (konstruktor) celý objekt se všemi ukazately na dopravní prostředky.
    /// </summary>
    void Start()
    {
        // The lists must exist before Update runs. Each ends up with one ring per slot number of
        // its type, in slot order. DrawLinesForPoints relies on that order when it pairs rings and
        // points by index.
        Type1RingGameObjects = new List<GameObject>();
        Type2RingGameObjects = new List<GameObject>();
        Type3RingGameObjects = new List<GameObject>();

        //pokud existují pozice prvního typu, přiřaď
        if (TransportType1Slots.Length > 0)
        {
            // Slot numbers are 1-based, so slot 1 means SlotPoints[0]. A 0, or a number above
            // SlotPoints.Length, throws IndexOutOfRangeException.
            MakeRingObjectsForPoints(TransportType1Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type1RingGameObjects, GetMaterialForTransportType(TransportMeaningEnum.Type1));
        }

        //pokud existují pozice druhého typu, přiřaď
        if (TransportType2Slots.Length > 0)
        {
            MakeRingObjectsForPoints(TransportType2Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type2RingGameObjects, GetMaterialForTransportType(TransportMeaningEnum.Type2));
        }

        //pokud existují pozice třetího typu, přiřaď
        if (TransportType3Slots.Length > 0)
        {
            MakeRingObjectsForPoints(TransportType3Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type3RingGameObjects, GetMaterialForTransportType(TransportMeaningEnum.Type3));
        }
    }

    
    /// <summary>
    /// Metoda, která se stará o mapování vlastních typů dopravních prostředků na odkaz z materiálu 
    /// v rámci prefabu objektu, ve tomto scriptu
    /// </summary>
    /// <param name="transportType">Dopravní prostředek z CatchThePhantom.Core.Game.TransportMeaningEnum</param>
    /// <returns>Materiál, resp. v rámci instance odkaz na objekt z referenčního pole, které značí materiál konkrétního dopravního prostředku.</returns>
    private Material GetMaterialForTransportType(TransportMeaningEnum transportType)
    {
        // A material index beyond LineMaterials is caught and falls back to the first material. An
        // empty LineMaterials yields null.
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
                    // Any other meaning also gets the first material.
                    return LineMaterials.FirstOrDefault();
            }
        }
        catch (IndexOutOfRangeException)
        {
            //fallback + možnost změny implicitního typu
            return LineMaterials.FirstOrDefault();
        }
    }

    /// <summary>
    /// Metoda, která se stará o tvorbu značek v pozicích zadaných v vector parametrem point
    /// </summary> 
    /// <param name="points">Pole objektů rozhodující v jakých pozicích se bude přidávat značka.</param>
    /// <param name="ringGameObjects">Existující vektor objektů, do kterého se budou přidávat </param>
    ///<param name="material">Materiál dopravního prostředku, objektu (ve stejném pořadí jak se nachází v "points")</param>
    private void MakeRingObjectsForPoints(GameObject[] points, List<GameObject> ringGameObjects, Material material)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // The outer object carries position, orientation and length and is reset every frame.
            // The inner child carries the mesh, radius and material and is never touched again.
            GameObject obj = new GameObject();
            obj.name = "Connecting ring #" + i;

            if (RoadGameObject != null)
            {
                obj.transform.parent = RoadGameObject.transform;
            }
            else
            {
                obj.transform.parent = gameObject.transform;
            }

            GameObject inside = new GameObject();
            inside.transform.parent = obj.transform;

            ringGameObjects.Add(obj);

            // The outer's Y scale is set to half the slot-to-MainPoint distance, so this offset of
            // 1 puts the mesh centre midway. E.g. distance 4 gives scale 2 and a centre 2 units
            // out, ignoring any scale inherited from the parent.
            inside.transform.localPosition = new Vector3(0, 1, 0);
            // Radius lands on X and half of it on Z. DrawLinesForPoints changes only the outer's
            // Y, so these stay.
            inside.transform.localScale = new Vector3(Radius, 1, Radius / 2);

            MeshFilter mf = inside.AddComponent<MeshFilter>();
            mf.mesh = CylinderMesh;

            MeshRenderer mr = inside.AddComponent<MeshRenderer>();
            mr.material = material;
        }
    }

    /// <summary>
    /// Metoda vykreslující čáru
    /// </summary>
    /// <param name="points">Pole pozic pro vykreslení čar</param>
    /// <param name="ringGameObjects">Kolekce odkazu na GameObject značky, pro její aktualizaci</param>
    private void DrawLinesForPoints(GameObject[] points, List<GameObject> ringGameObjects)
    {
        for (int i = 0; i < points.Length; i++)
        {
            // pomestneni mistnosti
            ringGameObjects[i].transform.position = points[i].transform.position;

            // udpate meritka
            float scale = 0.5f * Vector3.Distance(points[i].transform.position, MainPoint.transform.position);
            // protoze scale z veci se dedi //
            ringGameObjects[i].transform.localScale = new Vector3(ringGameObjects[i].transform.localScale.x, scale, ringGameObjects[i].transform.localScale.z);

            // koukni se spravnym smerem
            ringGameObjects[i].transform.LookAt(MainPoint.transform, Vector3.up);

            // LookAt points the outer's Z at MainPoint. Turning 90° about X swings its Y axis onto
            // that direction, so the stretched axis runs from the slot to MainPoint.
            ringGameObjects[i].transform.rotation *=  Quaternion.Euler(90, 0, 0);
        }
    }

    /// <summary>
    /// Metoda, která je spouštěna každý jeden frame, v každém frame jsou aktualizovány pozice značek
    /// </summary>
    void Update()
    {
        // The slot point arrays are rebuilt every frame. The slot arrays must keep the lengths
        // they had at Start, because the ring lists were sized then.
        if (TransportType1Slots.Length > 0)
        {
            DrawLinesForPoints(TransportType1Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type1RingGameObjects);
        }
        if (TransportType2Slots.Length > 0)
        {
            DrawLinesForPoints(TransportType2Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type2RingGameObjects);
        }
        if (TransportType3Slots.Length > 0)
        {
            DrawLinesForPoints(TransportType3Slots.Select(i => SlotPoints[i - 1]).ToArray(), Type3RingGameObjects);
        }
    }
}

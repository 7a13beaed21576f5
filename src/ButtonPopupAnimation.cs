using System;
using UnityEngine;

/// <summary>
/// Skritp sloužící k animaci objektů potomků přidaných do pole rozevíracího se menu v rámci tlačítka.
/// </summary>
public class ButtonPopupAnimation : MonoBehaviour
{	
    /// <summary>
    /// Stav cyklu animace tlačítka.
    /// </summary>
    private enum ButtonCycle
    {
        /// <summary>
        /// Označuje cyklus Expand, tedy označuje cyklus, kdy se uživateli dvěří nabídka
        /// </summary>
        Expand,
        /// <summary>
        /// Označuje cyklus Shrink, tedy označuje cyklus, kdy se uživateli zavírá nabídka
        /// </summary>
        Shrink,
        /// <summary>
        /// Označuje cyklus Idle, který nedělá nic, pro snížení (hodnotu v hodnotě) výpočetní náročnosti.
        /// </summary>
        Idle
    }

    /// <summary>
    /// Úhel letu tlačítka ve skriptu, jedna ze tří hodnot zasílaných z rodiče.
    /// </summary>
	public float Angle;

    /// <summary>
    /// Rychlost animace letu tlačítka.
    /// </summary>
    public float Speed = 5f;

    /// <summary>
    /// Vzdalenost od bodu nula při outwardFlight animaci tlačítka
    /// </summary>
    public float Distance = 100f;

    /// <summary>
    /// Přesažená povolená vzdálenost ve které je tlačítko ještě inicializováno při přílotu z animace outwardFlight, 
    /// jedná se o kompenzaci vzhledem k rychlosti. (proto je zde přesažená výchozí nejistota "Distance" 110) 
    /// </summary>
    public float OverDistance = 110;

    /// <summary>
    /// Proměnná v rámci stavového modelu značící stav animace tlačítka. Enum.
    /// <remarks>Expand = 0, Shrink = 1, Idle = 2</remarks>
    /// </summary>
    private ButtonCycle _state;

    /// <summary>
    /// Stanovená výchozí pozice v uživatelském prostoru v rámci objektu inicializovaného Rootem dané nabídky
    /// </summary>
    private Vector3 _originalLocation;

    /// <summary>
    /// Uložený záchytný bod zpátky do Rootu, typicky po animaci outwardFlight. Pokud by pohyb v inverzní animaci 
    /// byl pod, nebo nad tímto bodem (podle směru gravitačního systému GameObjectu), animace bude přerušena.
    /// </summary>
    private Vector3 _destroyLocation;

    /// <summary>
    /// Proměnná do které se ukládá, jestli tlačítko GameObject má být uvolněno do Rootu a má se spustit animace zpátky
    /// do Rootu.
    /// </summary>
    private bool _destroy = false;

    /// <summary>
    /// Proměnná obsahující vektor pohybu.
    /// </summary>
    private Vector3 _direction;

    /// <summary>
    /// Pomocná proměnná sloužící k implementaci pohybu pomocí času DeltaTime. 
    /// Zajišťuje konstantu při různých výkonech CPU.
    /// </summary>
    private float _delta;

    /// <summary>
    /// Finální bod animace.
    /// </summary>
    private Vector3 _goal;

    /// <summary>
    /// Metoda spouštěna před spuštěním prvního framu.
    /// </summary>
	void Start () 
    {
        // Stores world X and Y only; Z becomes 0.
        _originalLocation = new Vector3(transform.position.x, transform.position.y);

	    _state = ButtonCycle.Expand;
        // Unit vector from up, turned by Angle about Z; Angle 90 gives (-1, 0, 0).
        _direction = Quaternion.Euler(0, 0, Angle) * Vector3.up;
        // Turned further by the parent's rotation and lengthened to Distance.
        _goal = transform.parent.transform.localRotation * _direction * Distance;

        transform.Rotate(Vector3.forward, transform.parent.transform.localRotation.eulerAngles.z);
	}
	
    /// <summary>
    /// Metoda spouštěna před každým frame.
    /// </summary>
    /// <remarks>Metoda používá faktor času k regulaci pohybu GameObjektu bez ohledu na rychlost snímkování a zohledňuje měřítko rodiče.</remarks>
	void Update () 
    {
	    // A zero origin is the mark left by OnDisable. The position is captured afresh on the
	    // first frame after re-enabling.
	    if (_originalLocation.Equals(Vector3.zero))
	    {
            _originalLocation = new Vector3(transform.position.x, transform.position.y);
	    }

        float parentScale = transform.parent.transform.localScale.x;

        switch (_state)
        {
            case ButtonCycle.Idle: return; //doing nothing
            case ButtonCycle.Expand:
                _delta += Time.deltaTime;

                // move sprite to the direction
                transform.position = _originalLocation + _goal * parentScale * _delta * Speed;

                var distance = Vector3.Distance(_originalLocation, transform.position);
                // Scale is 1 at Distance and 1.1 at OverDistance.
                var xScale = distance / (Distance * parentScale);
                transform.localScale = new Vector3(xScale,xScale,1);

                if (distance >= OverDistance * parentScale)
                {
                    _state = ButtonCycle.Shrink;
                    Debug.Log("Image expanded");
                }
                break;
            case ButtonCycle.Shrink:
                // Runs back at half speed. From 0.22 the distance falls to 100 at _delta 0.2,
                // after 0.04 s.
                _delta -= Time.deltaTime / 2f;
                transform.position = _originalLocation + _goal * parentScale * _delta * Speed;
                
                distance = Vector3.Distance(_originalLocation, transform.position);
                xScale = distance / (Distance * parentScale);
                transform.localScale = new Vector3(xScale, xScale, 1);

                if (_destroy)
                {
                    // After Collapse the button is destroyed once it has moved more than Distance
                    // times parent scale from where Collapse found it. It is also destroyed when
                    // its scale drops below 0.3, i.e. under 30 units out with the defaults.
                    if (Distance * parentScale < Vector3.Distance(_destroyLocation, transform.position) || transform.localScale.x < 0.3)
                    {
                        Destroy(gameObject);
                    }
                }
                else
                {
                    if (distance <= Distance * parentScale)
                    {
                        // Snaps exactly onto the goal so the idle button does not keep the last
                        // frame's overshoot.
                        transform.localScale = Vector2.one;
                        transform.position = _originalLocation + _goal * parentScale;

                        _state = ButtonCycle.Idle;
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Metoda spouštěna v momentě Disable (vypnutí) bonusového objektu, spouští se typicky z .parent.Root.
    /// Metoda spouštěná při vypnutí zisku pokrytí výchozí pozice v <see cref="_originalLocation">_originalLocation</see> 
    /// </summary>
    void OnDisable()
    {
        // Back to Expand so the next enable flies out again, from the origin.
        _state = ButtonCycle.Expand;
        _delta = 0f;
        transform.position = new Vector3(_originalLocation.x, _originalLocation.y);
        _originalLocation = Vector3.zero;
    }

    /// <summary>
    /// Metoda spouštěna v rámci DynamicMenuButtonu v rámci eskalace klonu do Rootu. Metoda je spouštěna v "Update" 
    /// DynamicMenuButtonBehaviour <see cref="DynamicMenuButtonBehaviour.Update">Update</see>.
    /// <remarks>Metoda spouštěna v rámci Rootu v DynamicMenuButtonu (není tedy na instanci subjektu). </remarks>
    /// </summary>
    public void Collapse()
    {
        _destroyLocation = new Vector3(transform.position.x, transform.position.y);
        _destroy = true;

        //nastav parenta do levelu výš - ten je klonovaný
        if (transform.parent != null)
        {
            try
            {
                // Setting parent keeps the world position, so the motion continues from the same
                // origin. From here on, parentScale is read from the new parent.
                transform.parent = transform.parent.parent;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }
        _state = ButtonCycle.Shrink;
    }
}

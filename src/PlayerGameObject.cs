/*
 * Drives one actor's piece on the map. Start tints its meshes with the actor's color and caches
 * the NavMeshAgent. Each Update shows or hides the meshes by the actor's visibility and measures
 * the distance to the current target location. TravelToLocation sets the target and sends the
 * agent there. Coming within the threshold flips TargetWasReached to true, which reports the
 * arrival to GameState once per arrival. If the piece is still far off after the watchdog timeout
 * and has stopped moving, it is teleported onto the target.
 */
using System;
using CatchThePhantom.Core.Actors;
using CatchThePhantom.Core.Game;
using UnityEngine;

public class PlayerGameObject : MonoBehaviour
{
    public Actor Actor { get; set; }


    public Color color = Color.white;

    /// <summary>
    /// Trash hold in which we say "it is yet to give up to see if figure arrived"
    /// </summary>
    private const float WATCHDOG_TIMEOUT = 1f;
    /// <summary>
    /// ak remaining vzdialenost stupne o max. tuto sumu kym sa neukoci watchdog
    /// </summary>
    private const float WATCHDOG_REMAINING_DIST_MAX_GAIN = 5f;

    /// <summary>
    /// Distance in world units below which the target counts as reached. A distance exactly equal
    /// to it neither sets nor clears the flag.
    /// </summary>
    private int _targetReachedDistanceThreshold = 5;

    #region public interface

    public string Name
    {
        get
        {
            return Actor != null ? Actor.Name : "Unknown X";
        }
       
    }

    public LocationBehaviour CurrentLocationTarget { get; private set; }

    /// <summary>
    /// Hovori o tom aktualny cielovy objekt urcenia bol dosiahnuty ci uz, 
    /// volajuci musi zaujimajuca za horizont danych sekund tento Event a obsluzit si nan svoju funkcionalitu.
    /// </summary>
    public bool TargetWasReached
    {
        get { return _targetWasReached; }
        // Only a change from false to true reports to GameState; repeating a value or clearing it
        // reports nothing.
        protected set
        {
            var oldValue = _targetWasReached;

            if (oldValue == value)
                return;

            _targetWasReached = value;
            if (!oldValue && _targetWasReached)
            {
                RaiseTargetWasReachedEvent();
            }
        }
    }

    private void RaiseTargetWasReachedEvent()
    {
        Debug.Log("Target WAS REACHED -  figurka = " + Name + "; Location: " + CurrentLocationTarget.Number);
        GameState.Instance.ReportActorReachedHisDestination(Actor);
    }

    #endregion

    public void Start()
    {
        _renderers = GetComponentsInChildren<MeshRenderer>();

        _navMeshAgent = GetComponent<NavMeshAgent>();

        // If Actor is unset at Start, or its Color is not a valid HTML color, the inspector color
        // stays.
        if (Actor != null)
        {
            Color parsed;
            if (ColorUtility.TryParseHtmlString(Actor.Color, out parsed))
            {
                color = parsed;
            }
        }
        
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].material.color = color;
        }

        // Seeds the previous position so the first speed measurement starts from here.
        _lastFramePosition = transform.position;
    }

    public void Update()
    {
        

        if (Actor != null)
        {
            var visible = Actor.IsVisible;

            foreach (var meshRenderer in _renderers)
            {
                meshRenderer.enabled = visible;
            }
        }
        
        if (CurrentLocationTarget != null)
        {
            float distanceStillToGo = Vector3.Distance(gameObject.transform.position, CurrentLocationTarget.gameObject.transform.position);
            bool targetWasReached = this.TargetWasReached;

            if (distanceStillToGo < _targetReachedDistanceThreshold && !targetWasReached)
            {
                this.TargetWasReached = true;
            }
            else if (distanceStillToGo > _targetReachedDistanceThreshold)
            {
                if (targetWasReached)
                    this.TargetWasReached = false;

                // Runs every frame the piece is beyond the threshold, including after it once
                // arrived and then moved away.
                EvaluateWatchdogTargetUnreachable();

            }
        }
                

        _lastFramePosition = transform.position;
    }

    /// <summary>
    /// Implements logic of watchdog : trigerred lazy. (some code from update does the work really)
    /// <seealso cref="WATCHDOG_TIMEOUT"/>
    /// </summary>
            
    private void EvaluateWatchdogTargetUnreachable()
    {
        float speed = ComputeCurrentSpeed();
        // For the first WATCHDOG_TIMEOUT seconds after TravelToLocation nothing happens. After
        // that, a piece that did not move this frame is placed on the target, and the next Update
        // counts it as reached.
        float timeDelta = Time.time - this._targetRequestedTime;

        //we waited enough in our trash hold ..., teleport now

        if (timeDelta < WATCHDOG_TIMEOUT)
            return;

        if (speed < 0.00001f)
        {
            this.TeleportToPosition(CurrentLocationTarget.transform.position); 
        }
    }

    public void TravelToLocation(LocationBehaviour location)
    {
        CurrentLocationTarget = location;
        // Start of the watchdog's waiting time.
        _targetRequestedTime = Time.time;

        // Reset so that reaching this new target reports again.
        TargetWasReached = false;

        // Without an agent no path is set; a still piece is then moved by the watchdog after the
        // timeout.
        if (_navMeshAgent != null)
        {
            _navMeshAgent.SetDestination(location.transform.position);
        }
    }

    public void TeleportToPosition(Vector3 newPosition)
    {
        // Falls back to GetComponent when called before Start has cached the agent, as when the
        // level manager places a fresh piece.
        var navMeshAgent = this._navMeshAgent ?? GetComponent<NavMeshAgent>();

        if (navMeshAgent != null)
        {
            // The agent is switched off while the transform is set directly, then switched on
            // again at the new spot.
            navMeshAgent.enabled = false;
        }
        transform.position = newPosition;
        if (navMeshAgent != null)
        {
            navMeshAgent.enabled = true;
        }
    }

    public void TeleportToTargetDestination()
    {
        // Does nothing when no target has been set.
        if (CurrentLocationTarget == null)
            return;

        TeleportToPosition(CurrentLocationTarget.transform.position);
    }

    #region private impl

    private MeshRenderer[] _renderers;
    private NavMeshAgent _navMeshAgent;
    private Vector3 _lastFramePosition;
    private float _targetRequestedTime;

    private bool _targetWasReached;

    private float ComputeCurrentSpeed()
    {
        var moved = transform.position - _lastFramePosition;
        // Distance since the previous Update divided by this frame's time. For example, 0.5 units
        // in 0.02 s gives 25 units per second.
        float speed = moved.magnitude / Time.deltaTime;
        return speed;
    }

    /// <summary>
    /// Single modes are separate bits and the combined members are their unions, e.g. TramBus = 1 |
    /// 2 = 3.
    /// </summary>
    [Flags]
    public enum TransportType
    {
        Tram = 1,
        Bus = 2,
        Taxi = 4,
        Train = 8,
        Boat = 16,

        TramBus = Tram | Bus,
        TramTaxi = Tram | Taxi,
        TramBoat = Tram | Boat,
        TramTrain = Tram | Train,
        BusTaxi = Bus | Taxi,
        BusTrain = Bus | Train,
        BusBoat = Bus | Boat,
        TaxiTrain = Taxi | Train,
        TaxiBoat = Taxi | Boat,
        TrainBoat = Train | Boat,

        TramBusTaxi = Tram | Bus | Taxi,
        TramBusTrain = Tram | Bus | Train,
        TramBusBoat = Tram | Bus | Boat,
        TramTaxiTrain = Tram | Taxi | Train,
        TramTaxiBoat = Tram | Taxi | Boat,
        BusTaxiTrain = Bus | Taxi | Train,
        BusTaxiBoat = Bus | Taxi | Boat,
        TaxiTrainBoat = Taxi | Train | Boat,
        TramTrainBoat = Tram | Train | Boat,
        BusTrainBoat = Bus | Train | Boat,

        TramBusTaxiBoat = Tram | Bus | Taxi | Boat,
        TramBusTaxiTrain = Tram | Bus | Taxi | Train,
        BusTaxiBoatTrain = Bus | Taxi | Boat | Train,
        TramTaxiBoatTrain = Tram | Taxi | Boat | Train,
        TramBusTrainBoat = Tram | Bus | Train | Boat,

        TramBusTaxiBoatTrain = Tram | Bus | Taxi | Boat | Train
    }
    #endregion
}

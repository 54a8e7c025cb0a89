/*
 * Each car carries this component, which turns track trigger colliders into timed gameplay states:
 * camera angle changes, scripted jump paths, flips, stunt blocks, score multipliers, follow
 * targets, steer locks and boosts. OnTriggerEnter reads components off "EventEnter" colliders and
 * stores them in fields, often starting a named coroutine that clears that state after a set time.
 * "EventExit" colliders carrying a RemoveEvent clear chosen states early. FixedUpdate acts on the
 * stored state each physics step: it applies forces queued by OnTriggerStay, steers along jump
 * targets, pushes the score multiplier to GameManager and drives the vehicle's boost flags. Most
 * handling runs only when m_UseAI is false, but boosts apply to every car.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarEventReciever : MonoBehaviour
{
    /// <summary>
    /// Filled lazily in OnTriggerEnter from the GameManager singleton when unassigned; used for
    /// emblems, steer and flip locks, lap checks and track spawning.
    /// </summary>
    public GameController m_GameControll;
    /// <summary>
    /// Reset writes to this for player cars without checking it, so it must be assigned whenever
    /// m_UseAI is false.
    /// </summary>
    public CameraControl m_CameraControl;
    /// <summary>
    /// Start overwrites any inspector value with this object's own VehicleParent; FixedUpdate
    /// writes its boost flags every step.
    /// </summary>
    public VehicleParent m_vehicle;

    /// <summary>
    /// When true, the car only reacts to boost events and boost removal; every player-only branch
    /// below is skipped.
    /// </summary>
    public bool m_UseAI = true;

    /// <summary>
    /// Only fetched or added in InfinityRace mode; otherwise it stays null.
    /// </summary>
    private CarWay m_WayControl;

    [Header("Camera")]
    public Transform m_CameraPoint;
    /// <summary>
    /// Holds the entered camera event only for the duration of the OnTriggerEnter call that hands
    /// it to m_CameraControl.
    /// </summary>
    public CameraEvent m_CameraEvent;
    /// <summary>
    /// Holds an exit trigger's RemoveEvent only while the EventExit branch runs; it is nulled at
    /// the end of that branch.
    /// </summary>
    public RemoveEvent m_RemoveEvent;
    
    [Header("Mover")]
    public CarJumpMover m_CarJumpMover;
    public bool m_CarJumpEnter;
    public bool m_CarJumpExit;
    /// <summary>
    /// Index into m_CarJumpMover.m_MoveTargetList; set to 0 on each new jump trigger and advanced
    /// by FixedUpdate once the car is within the current target's radius.
    /// </summary>
    public int m_MoverCurrIndex;

    [Header("Boost")]
    public BoostEvent m_BoostEvent;
    /// <summary>
    /// Boost is applied only while both this flag and m_BoostEvent are set.
    /// </summary>
    public bool m_CarBoostEnter;

    [Header("Flip")]
    public bool m_FlipEventEnter;
    public FlipSpin m_FlipEvent;

    [Header("SturnBlock")]
    public StuntBlock m_StuntBlock;
    public bool m_StuntBlockEnter;
  
    [Header("MultipleScore")]
    public MultipleScore m_MultipleScore;

    [Header("FollowUserCar")]
    public FollowTarget m_FollowTarget;
    public Vector3 m_RotationCorrention;    
    /// <summary>
    /// Found in Start if unassigned; flip events override its rotationCorrection and exits, timers
    /// and Reset restore GameManager.StuntRotationCorrection.
    /// </summary>
    public FlipControl m_FlipControl;

    [Header("SteerLock")]
    public SteerLock m_SteerLock;

    /// <summary>
    /// Filled by OnTriggerStay and emptied by FixedUpdate, so entries gathered in one physics step
    /// are applied once in the following FixedUpdate.
    /// </summary>
    private List<AddForceCar> m_AddForceList = new List<AddForceCar>();

    [Header("Trajectory")]
    private Rigidbody m_Rb;

    private void Start()
    {
        m_vehicle = GetComponent<VehicleParent>();
        m_Rb = GetComponent<Rigidbody>();
        // The way controller is only needed for InfinityRace, so it is created on demand only in
        // that mode.
        if(SingletonMonoBehaviour<GameManager>.Instance.GameMode ==GameManager.GameModeSelector.InfinityRace)
        {
            m_WayControl = GetComponent<CarWay>();
            if(m_WayControl == null)
                m_WayControl = gameObject.AddComponent<CarWay>();
        }
        if(m_FlipControl == null)
            m_FlipControl = GetComponent<FlipControl>();
    }

    /// <summary>
    /// Stops the named timers first so none can fire later and clear state that a following trigger
    /// sets again.
    /// </summary>
    public void Reset()
    {
        StopCoroutine("BoostCount");
        StopCoroutine("CarJumpCancelCount");
        StopCoroutine("FlipCancelCount");
        StopCoroutine("StuntBlockRemove");
        StopCoroutine("MultipleScoreRemove");        
        StopCoroutine("FollowTargetRemove");
        StopCoroutine("SteerLockRemove");

        // Camera, jump, follow, steer-lock, multiplier, flip and queued-force state exist only for
        // player cars.
        if(!m_UseAI)
        {
            m_CameraPoint = null;
            m_CameraEvent = null;            
            m_CarJumpMover = null;
            m_CarJumpEnter = false;
            m_CarJumpExit= false;            
            m_CameraControl.m_CameraEvnet= null;

            if(m_FollowTarget !=null)
            {
                m_FollowTarget.m_Follow = false;
                m_FollowTarget.PositionReset();
            }
            m_FollowTarget = null;

            // The locks are released only if a steer lock was active, so a reset without one
            // leaves GameController lock state alone.
            if(m_SteerLock!= null)
            {
                m_GameControll.SteerLock(false);
                m_GameControll.FlipLock(false);
            }
            m_SteerLock = null;     
            m_MultipleScore = null;     
                           
            m_FlipEvent = null;
            m_GameControll.m_LockFlip = null;
            m_FlipEventEnter = false;
            if(m_FlipControl != null)
            {
                // Puts back the default correction that a flip event may have replaced.
                m_FlipControl.rotationCorrection = SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection;
            }
            if(m_AddForceList != null )
            {
                m_AddForceList.Clear();
            }
        }
     
        // Stunt block, boost and removal state are cleared for AI and player cars alike.
        m_StuntBlock = null;
        m_StuntBlockEnter = false;
        
        m_BoostEvent= null;
        m_CarBoostEnter = false;
        
        m_RemoveEvent = null;
    }

    void FixedUpdate()
    {
        if(!m_UseAI)
        {
            // Applies every force area the car overlapped during the last trigger pass.
            if(m_AddForceList != null &&m_AddForceList.Count > 0)
            {
                if(m_Rb == null)
                    m_Rb = GetComponent<Rigidbody>();

                for (int i = 0; i < m_AddForceList.Count; i++)
                {
                    // A missing transform skips only the push; the velocity zeroing below still
                    // runs for that entry.
                    if(m_AddForceList[i].transform != null)
                    {
                        // Inside FixedUpdate Time.deltaTime equals the fixed step, and
                        // VelocityChange ignores mass; with m_ForceVelocity.x = 50 and a 0.02 s
                        // step, 1 unit/s is added along the trigger's right axis per step.
                        if(m_AddForceList[i].m_ForceVelocity.x != 0)
                            m_Rb.AddForce(m_AddForceList[i].transform.right * m_AddForceList[i].m_ForceVelocity.x * Time.deltaTime,ForceMode.VelocityChange);

                        if(m_AddForceList[i].m_ForceVelocity.y != 0)
                            m_Rb.AddForce(m_AddForceList[i].transform.up * m_AddForceList[i].m_ForceVelocity.y* Time.deltaTime,ForceMode.VelocityChange);

                        if(m_AddForceList[i].m_ForceVelocity.z != 0)
                            m_Rb.AddForce(m_AddForceList[i].transform.forward * m_AddForceList[i].m_ForceVelocity.z* Time.deltaTime,ForceMode.VelocityChange);
                    }

                    // Zeroing runs after the pushes and uses world axes, while the pushes used the
                    // trigger's local axes, so m_RemoveForceY clears all world vertical speed,
                    // including any just added.
                    Vector3 velocity = m_Rb.velocity;

                    if(m_AddForceList[i].m_RemoveForceX)
                        velocity.x = 0;

                    if(m_AddForceList[i].m_RemoveForceY)
                        velocity.y= 0;

                    if(m_AddForceList[i].m_RemoveForceZ)
                        velocity.z = 0;
                    
                    m_Rb.velocity = velocity;
                }
                // Clearing ensures each queued entry is applied once; OnTriggerStay refills the
                // list while the car stays inside.
                m_AddForceList.Clear();
            }

            // Requires both the flag and a live mover with at least one target; clearing either
            // one stops the steering.
            if(m_CarJumpEnter && m_CarJumpMover  && m_CarJumpMover.m_MoveTargetList.Count > 0)
            {
                if(m_Rb == null)
                    m_Rb = GetComponent<Rigidbody>();
            
                float dist = Vector3.Distance(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveTarget.position,transform.position);

                // With m_UseVelocity the target's velocity is added every step regardless of
                // distance, along the target transform's own axes.
                if(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_UseVelocity)
                {
                    if(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.x != 0)
                        m_Rb.AddForce(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveTarget.right * m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.x*Time.fixedDeltaTime,ForceMode.VelocityChange);
                    if(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.y != 0)
                        m_Rb.AddForce(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveTarget.up * m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.y*Time.fixedDeltaTime,ForceMode.VelocityChange);
                    if(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.z != 0)
                        m_Rb.AddForce(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveTarget.forward * m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveVelocity.z*Time.fixedDeltaTime,ForceMode.VelocityChange);
                }

                // Outside the radius the car optionally turns toward the target; with
                // m_RotationSpeed 5 and a 0.02 s step, each step covers 0.1 of the remaining
                // rotation.
                if(dist > m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_Radius)
                {
                    if(m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_SetRotate)
                    {
                        Vector3 dir = m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_MoveTarget.position - transform.position;
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), m_CarJumpMover.m_MoveTargetList[m_MoverCurrIndex].m_RotationSpeed*Time.fixedDeltaTime);
                    }             
                }
                else
                {                
                    // Within the radius the next target is taken; with three targets the indices
                    // go 0, 1, 2, and reaching index 2 ends the jump and drops the mover.
                    if(m_MoverCurrIndex < m_CarJumpMover.m_MoveTargetList.Count -1)
                        m_MoverCurrIndex++;
                    else
                    {
                        m_CarJumpMover = null;
                        m_CarJumpEnter = false;
                    }
                }
            }
            
            if(m_MultipleScore)
            {
                SingletonMonoBehaviour<GameManager>.Instance.MultipleRatio = m_MultipleScore.m_Multiple;
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Instance.MultipleRatio = 0;
            }
        }

        // The flags are rewritten every step for AI and player cars, so values set elsewhere are
        // overwritten here.
        if(m_BoostEvent && m_CarBoostEnter)
        {
            m_vehicle.m_BoostEventing = true;
            m_vehicle.boostButton = true;
        }
        else
        {
            m_vehicle.m_BoostEventing = false;
            m_vehicle.boostButton =false;
        }
    }

    
    void OnTriggerEnter(Collider col)
    {
        // Lets cars without an inspector reference still reach the GameController.
        if(!m_GameControll)
        {
            m_GameControll = SingletonMonoBehaviour<GameManager>.Instance.GameController;
        }

        if (!m_UseAI)
        {
            if (col.tag == "Emblem")
            {
                // Deactivating the emblem keeps it from being collected again.
                col.gameObject.SetActive(false);
                SingletonMonoBehaviour<SoundManager>.Instance.PlayOneShot("Embelm");
                m_GameControll.GetEmblem();
            }
        }

        // One collider can carry several event components; each is checked independently and in
        // this order.
        if (col.tag == "EventEnter")
        {            
            if (!m_UseAI)
            {
                CameraEvent cameraEvent = col.GetComponent<CameraEvent>();
                if (cameraEvent != null && cameraEvent.enabled && cameraEvent.m_UseCameraEvent)
                {
                    m_CameraEvent = cameraEvent;
                    if(m_CameraControl)
                    {
                        // A compulsory event resets the camera's m_StealAngleEventEnter before the
                        // new event is handed over.
                        if(cameraEvent.m_CompulSionStealAngle)
                         {
                             m_CameraControl.m_StealAngleEventEnter = false;
                         }
                        m_CameraControl.m_CameraEvnet = m_CameraEvent;
                        m_CameraControl.m_StealAngle = true;
                    }
                    m_CameraEvent = null;
                    
                }

                CarJumpMover carjump = col.GetComponent<CarJumpMover>();
                if (carjump != null && carjump.enabled)
                {
                    m_CarJumpMover = carjump;
                    m_MoverCurrIndex = 0;

                    // Stops the previous cancel timer so it cannot end this new jump early; with
                    // no cancel time the jump lasts until the last target, an exit trigger or
                    // Reset.
                    StopCoroutine("CarJumpCancelCount");

                    m_CarJumpEnter = true;

                    if (m_CarJumpMover.m_EventCancelTime > 0)
                    {
                        
                        StartCoroutine("CarJumpCancelCount",m_CarJumpMover.m_EventCancelTime);                        
                    }
                }
                FlipEvent fe =col.GetComponent<FlipEvent>();
                if(fe && fe.enabled)
                {
                    m_FlipEvent = fe.m_FlipSpin; 

                    if(m_FlipEvent != null)
                    {
                        StopCoroutine("FlipCancelCount");   

                        // The flip lock is set only with a positive time, and its previous timer
                        // is restarted so the newest lock time wins.
                        if(fe.m_LockOnFlip &&fe.m_LockTime> 0)
                        {
                            m_GameControll.m_LockFlip = fe.m_FlipSpin;
                            StopCoroutine("FlipLock");
                            StartCoroutine("FlipLock",fe.m_LockTime);
                        }

                        m_FlipEventEnter = true;

                        // The car's flip rotation correction is replaced only when the event asks
                        // for it; it is restored when the flip state ends.
                        if(fe.m_RotationCorrentionChange)
                        {
                            if(m_FlipControl == null)
                                m_FlipControl = GetComponent<FlipControl>();

                            if(m_FlipControl != null)
                            {                            
                                m_FlipControl.rotationCorrection= fe.m_RotationCorrention;
                            }
                        }

                        // With no positive remove time the flip state stays until an exit trigger
                        // or Reset.
                        if(m_FlipEvent.m_EventRemoveTime> 0)
                        {
                            m_FlipEvent = fe.m_FlipSpin;                        
                            StartCoroutine("FlipCancelCount",m_FlipEvent.m_EventRemoveTime);
                        }
                    }          
                }

                StuntBlock sturn = col.GetComponent<StuntBlock>();
                if(sturn && sturn.enabled)
                {
                    // The block is stored even when its m_StuntBlock flag is off, but
                    // m_StuntBlockEnter and the timer are set only when the flag is on.
                    m_StuntBlock = sturn;                   
                    if(m_StuntBlock.m_StuntBlock)
                    {
                        StopCoroutine("StuntBlockRemove");

                        m_StuntBlockEnter = true;
                        if(m_StuntBlock.m_StuntBlockRemoveTime> 0)
                        {
                            StartCoroutine("StuntBlockRemove",m_StuntBlock.m_StuntBlockRemoveTime);
                        }
                    }
                }
                EmblemToggler emblemToggler = col.GetComponent<EmblemToggler>();
                // m_SapwnLap records the lap of the last spawn, so emblems spawn at most once per
                // lap however often the trigger is entered.
                if (emblemToggler && emblemToggler.enabled && emblemToggler.m_SapwnLap != SingletonMonoBehaviour<GameManager>.Instance.CurrLap)
                {
                    int spawnEmblemCount= m_GameControll.SpawnEmblem(emblemToggler);
                    emblemToggler.m_SapwnLap = SingletonMonoBehaviour<GameManager>.Instance.CurrLap;
                    // The linked multiplier is enabled only if emblems were actually spawned; this
                    // runs before the MultipleScore check below, so a target on this same collider
                    // sees the updated flag.
                    if(emblemToggler.m_ConnectMultipleScore && emblemToggler.m_ConnectMultipleTarget)
                    {
                        if(spawnEmblemCount >0)
                        {
                            emblemToggler.m_ConnectMultipleTarget.m_UseMultiple = true;
                        }  
                        else
                        {
                            emblemToggler.m_ConnectMultipleTarget.m_UseMultiple = false;
                        }                                              
                    }
                }
                
                MultipleScore multiple =col.GetComponent<MultipleScore>();
                if(multiple && multiple.enabled)
                {
                    // An entered multiplier whose m_UseMultiple is off leaves any current
                    // multiplier and its timer untouched.
                    if(multiple.m_UseMultiple)
                    {
                        StopCoroutine("MultipleScoreRemove");
                        m_MultipleScore = multiple;
                        if(m_MultipleScore.m_MultipleRemoveTime> 0)
                        {                        
                            StartCoroutine("MultipleScoreRemove",m_MultipleScore.m_MultipleRemoveTime);
                        }
                    }
                }

                // Lap counting is done only in NormalRace mode.
                if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.NormalRace)
                {
                    LapCountCheck lapcountCheck = col.GetComponent<LapCountCheck>();
                    if (lapcountCheck != null && lapcountCheck.m_CheckLap)
                    {
                        m_GameControll.CheckLapCount();
                    }
                }
                
                if(SingletonMonoBehaviour<GameManager>.Instance.GameMode ==GameManager.GameModeSelector.InfinityRace)
                {
                    TargetSelect select = col.GetComponent<TargetSelect>();
                    if(select != null && select.m_Target != null)
                    {
                        TrackBlock block = select.m_Target.GetComponent<TrackBlock>(); 
                        // The spawn coroutine runs on the track manager, so this car's
                        // StopCoroutine calls and Reset do not affect it.
                        m_GameControll.m_TrackManager.StartCoroutine("SpawnBlock",block);
                    }
                }

                FollowTarget follow = col.GetComponent<FollowTarget>();
                if(follow != null && follow.enabled)
                {
                    StopCoroutine("FollowTargetRemove");

                    m_FollowTarget = follow;
                    // The follower is reset before being pointed at this car, so it starts from
                    // its reset position.
                    follow.PositionReset();
                    follow.m_FollowTarget = transform;
                    follow.m_Follow = true;
                    
                    if(follow.m_EvevntOffTime> 0)
                        StartCoroutine("FollowTargetRemove",follow.m_EvevntOffTime);
                }

                SteerLock steerlock = col.GetComponent<SteerLock>();
                if(steerlock != null && steerlock.enabled)
                {
                    StopCoroutine("SteerLockRemove");

                    m_SteerLock = steerlock;
                    // The event's own flag values are passed through, so a SteerLock can also
                    // switch a lock off on entry.
                    m_GameControll.SteerLock(steerlock.m_SteerLock);
                    m_GameControll.FlipLock(steerlock.m_FlipLock);

                    if(steerlock.m_EventRemoveTime > 0)
                    {
                        StartCoroutine("SteerLockRemove",steerlock.m_EventRemoveTime);
                    }
                }
            }
            
            // Boost triggers are handled for AI and player cars alike.
            BoostEvent boost= col.GetComponent<BoostEvent>();

            if(boost != null && boost.enabled && boost.m_UseBoost)
            {
                m_BoostEvent = boost;

                if(m_BoostEvent.m_UseBoost)
                {
                    // Restarting the timer lets a new boost pad extend the boost instead of being
                    // cut short by an earlier timer.
                    StopCoroutine("BoostCount");
                    m_CarBoostEnter = true;                    
                    if(m_BoostEvent.m_BoostOffTime> 0)
                    {                        
                        StartCoroutine("BoostCount",m_BoostEvent.m_BoostOffTime);                           
                    }
                }
            }
        }

        if (col.tag == "EventExit")
        {
            m_RemoveEvent = col.GetComponent<RemoveEvent>();
            if (m_RemoveEvent != null && m_RemoveEvent.enabled)
            {

                if (!m_UseAI)
                {
                    // Clearing m_CarJumpEnter alone stops the jump steering in FixedUpdate, since
                    // both it and the mover are required.
                    if (m_RemoveEvent.m_RemoveCameraEvent)
                    {
                        StopCoroutine("CarJumpCancelCount");
                        m_CameraControl.m_CameraEvnet = null;
                        m_CarJumpEnter = false;
                    }
                    if (m_RemoveEvent.m_RemoveFlipEvent)
                    {
                        StopCoroutine("FlipCancelCount");
                        m_FlipEventEnter = false;
                        m_FlipEvent = null;
                        if(m_FlipControl != null)
                        {
                            m_FlipControl.rotationCorrection = SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection;
                        }                        
                    }
                    if (m_RemoveEvent.m_RemoveStuntBlock)
                    {
                        StopCoroutine("StuntBlockRemove");
                        m_StuntBlockEnter = false;
                        m_StuntBlock = null;
                    }
                    if (m_RemoveEvent.m_RemoveMultipleScore)
                    {
                        StopCoroutine("MultipleScoreRemove");
                        m_MultipleScore = null;
                    }
                    // The flip control correction is restored only when a follow target was
                    // actually active.
                    if (m_RemoveEvent.m_RemoveFollowTarget)
                    {
                        StopCoroutine("FollowTargetRemove");
                        if(m_FollowTarget!= null)
                        {
                            m_FollowTarget.m_Follow = false;
                            m_FollowTarget.PositionReset();
                            m_FollowTarget = null;
                            if(m_FlipControl != null)
                            {
                                m_FlipControl.rotationCorrection = SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection;
                            }
                        }
                    }
                    if (m_RemoveEvent.m_RemoveSteerLock)
                    {
                        StopCoroutine("SteerLockRemove");
                        m_SteerLock = null;
                        m_GameControll.SteerLock(false);
                        m_GameControll.FlipLock(false);
                    }
                    if (m_RemoveEvent.m_RemoveFlipLock)
                    {
                        StopCoroutine("FlipLock");
                        m_GameControll.m_LockFlip = null;

                    }
                }
                
                // Boost removal applies to AI cars too, matching boost entry.
                if(m_RemoveEvent.m_RemoveBoostEvent)
                {
                    StopCoroutine("BoostCount");
                    m_BoostEvent = null;
                    m_CarBoostEnter = false;
                }
            }
            m_RemoveEvent = null;
        }
        
    }

    /// <summary>
    /// Runs each physics step while the car overlaps the trigger, so the force is queued again
    /// every step it stays inside.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (col.tag == "EventTrigger")
        {
            if(!m_UseAI)
            {
                AddForceCar addForceCar= col.GetComponent<AddForceCar>();
                if(addForceCar != null && addForceCar.enabled)
                {
                    m_AddForceList.Add(addForceCar);
                }
            }
        }
    }

    /// <summary>
    /// Each remover waits, then clears its state only if it is still active; because entries stop
    /// the previous timer before starting a new one, the timer that fires belongs to the latest
    /// event.
    /// </summary>
    IEnumerator StuntBlockRemove(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_StuntBlockEnter)
        {
            m_StuntBlockEnter = false;
            m_StuntBlock = null;
        }
    }
    IEnumerator FlipCancelCount(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_FlipEventEnter)
        {
            m_FlipEventEnter = false;
            m_FlipEvent = null;
            if(m_FlipControl != null)
            {
                m_FlipControl.rotationCorrection = SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection;
            }
        }
    }
    /// <summary>
    /// Clears the lock without checking a flag; a newer FlipEvent stops this timer before starting
    /// its own.
    /// </summary>
    IEnumerator FlipLock(float time)
    {
        yield return new WaitForSeconds(time);
        m_GameControll.m_LockFlip = null;
    }

    IEnumerator CarJumpCancelCount(float time)
    {
        yield return new WaitForSeconds(time);
        if (m_CarJumpEnter)
        {
            m_CarJumpEnter=false;
            m_CarJumpMover= null;
        }
    }
    IEnumerator BoostCount(float time)
    {
        yield return new WaitForSeconds(time);
        if(m_CarBoostEnter)
        {
            m_CarBoostEnter =false;
            m_BoostEvent = null;
        }
    }

    /// <summary>
    /// A non-positive time never starts this timer, so the multiplier lasts until an exit trigger
    /// or Reset.
    /// </summary>
    IEnumerator MultipleScoreRemove(float time)
    {
        yield return new WaitForSeconds(time);
        if(m_MultipleScore)
        {
            m_MultipleScore = null;
        }
    }

    IEnumerator FollowTargetRemove(float time)
    {
        yield return new WaitForSeconds(time);
        if(m_FollowTarget)
        {
            m_FollowTarget.m_Follow = false;
            m_FollowTarget.PositionReset();
            m_FollowTarget =null;
        }
    }
    
    /// <summary>
    /// Both locks are released together, matching how SteerLock entries and exits set them.
    /// </summary>
    IEnumerator SteerLockRemove(float time)
    {
        yield return new WaitForSeconds(time);
        if(m_SteerLock)
        {
            m_GameControll.SteerLock(false);
            m_GameControll.FlipLock(false);
            m_SteerLock = null;
        }
    }
}

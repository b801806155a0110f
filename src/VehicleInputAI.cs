/*
 * Drives a car as an AI through IVehicleInput, doing one planning step in each FixedUpdate. It
 * stops itself for non-AI players, skips dead ones, and looks up the closest other living player.
 * Up to five candidate points are then built: a point ahead on the level's AI rail, the closest
 * player, a drafting collider, a corner-cut offset from the rail point, and a point away from the
 * closest player. These points are blended by weights into targetPoint and pushed sideways by
 * jammer noise. MoveToPoint turns the target into _steer and _acc, which the vehicle reads through
 * the interface properties. The rail node and corner-cut state carry over from one step to the
 * next.
 */
using UnityEngine;

public class VehicleInputAI : MonoBehaviour, IVehicleInput
{


    PlayerObj player;
    #region Friendly Functions
    #region AI INPUT
    /// <summary>
    /// The setter keeps only the controller's player, so assigning it rebinds this input. The
    /// getter needs player, which Awake sets.
    /// </summary>
    public VehicleController vehicle { get {return player.vehicleController; } set {player = value.player;} }
    #endregion
    /// <summary>
    /// A tuning value that is re-rolled around baseValue each time it is read. For example,
    /// baseValue 10 with negPercent and posPercent of 0.1 gives a value between 9 and 11. A
    /// negative base flips the range: -0.1 gives -0.11 to -0.09.
    /// </summary>
    [System.Serializable]
    public class RandomValue {

        public float baseValue = 1.0f;
        public float negPercent = 0.1f;
        public float posPercent = 0.1f;
        float _prevval;

        
        public RandomValue() { }
        public RandomValue(float value, float negPercent, float posPercent) {baseValue = value; this.negPercent = negPercent; this.posPercent = posPercent; }
        public RandomValue(float value) {baseValue = value;}

        public float previousValue {get{return _prevval;}}
        public float randomValue {get{return GetRandomValue();}}
        public float GetRandomValue() { _prevval = baseValue + baseValue * UnityEngine.Random.Range(-negPercent, posPercent); return _prevval; }

        /// <summary>
        /// Every implicit use as a float draws a new value and overwrites previousValue, so two
        /// reads in one expression can differ.
        /// </summary>
        public static implicit operator float(RandomValue r) => r.GetRandomValue();
    }
    #endregion

    [Header("Driving Configuration")]
    [Tooltip("The maxium angle something can be before its considered behind the vehicle and not worth tracking.")]
    public float maxAngleOfAttack = 45;
    [Tooltip("How far ahead on the track should we look?")]
    public float trackLookAhead = 30;
    [Tooltip("How far ahead on our current trajectory should we look for the drafting zone?")]
    public float draftLookAhead = 2;
    [Tooltip("If the draft zone is below this number, we will not attempt to follow it")]
    public float draftMiniumDistance = 3;
    [Tooltip("A multiplier (maxed at x1) that is applied to the final acceleration. Used for easy handy capping of the AI.")]
    public float speedHandycap = 1;
    public float trackWeight = 0.5f;

    /// <summary>
    /// Their Collapse results become the blend weights for the aggression, draft, cut and fear
    /// points in CalculatePoints.
    /// </summary>
    public Stacker aggression = new Stacker(Stacker.Mode.Multiplication, 0.25f);
    public Stacker drafting = new Stacker(Stacker.Mode.Multiplication, 0.25f);
    public Stacker cornerCutting = new Stacker(Stacker.Mode.Multiplication, 0.5f);
    public Stacker collisionAvoidance = new Stacker(Stacker.Mode.Multiplication, 0.5f);

    [Tooltip("How much will the AI cut corners by")]
    public float cutAmount = 0.5f;
    [Tooltip("What is considered a full speed cut?")]
    public float maxiumCutVelocity = 1.34f;
    /// <summary>
    /// Maps the size of the steering, 0 to 1, to throttle; by default it eases from full throttle
    /// when straight to 0.15 at full lock.
    /// </summary>
    public AnimationCurve accelerationSteerCurve = AnimationCurve.EaseInOut(0, 1, 1, 0.15f);
    [Header("Behaviour Configuration")]
    [Tooltip("The minium side offset")]
    public RandomValue sideOffsetMinium = new RandomValue(-0.1f);
    [Tooltip("The maxium side offset")]
    public RandomValue sideOffsetMaxium = new RandomValue(0.85f);
    [Tooltip("The angle at which the AI will consider cutting")]
    public RandomValue allowedCutAngle = new RandomValue(10);
    [Tooltip("When will the AI become impacient")]
    public RandomValue straightImpatience = new RandomValue(15);
    public RandomValue fearStrength = new RandomValue(25);
    
    
    /// <summary>
    /// Used as the second Perlin coordinate, and re-rolled on every read, so the noise row shifts
    /// slightly each step.
    /// </summary>
    public RandomValue jammerPerlinOffset = new RandomValue(100);
    /// <summary>
    /// Reset in each FixedUpdate: it is 40000 in Battle style, which lets the aggression point
    /// swamp the other weights, and 1 otherwise.
    /// </summary>
    private float arenaAggressionModifier = 1f;
    #region REALTIME UST
    [Readonly] [SerializeField] float _acc;
    [Readonly] [SerializeField] float _steer;
    [Readonly] [SerializeField] [Header("State Monitor")] bool _isCutting;
    [Readonly] [SerializeField] float _currentCutAngle;
    [Readonly] [SerializeField] int _lastCutSide;
    [Readonly] [SerializeField] float _lastCutTime;
    [Readonly] [SerializeField] float _lastCutOffset = 1;
    [Readonly] [SerializeField] Vector3 aggressionPoint;
    [Readonly] [SerializeField] Vector3 fearPoint;
    [Readonly] [SerializeField] Vector3 trackPoint;
    [Readonly] [SerializeField] Vector3 draftingPoint;
    [Readonly] [SerializeField] Vector3 targetPoint;
    [Readonly] [SerializeField] Vector3 cutPoint;
    [Readonly] [SerializeField] int _prevNode;
    [Readonly] [SerializeField] PlayerObj _closestPlayer;
    [Readonly] [SerializeField] Vector3 closestDraft;

    #endregion

    #region INTERACE IMPL
    /// <summary>
    /// The vehicle reads throttle here, so speedHandycap scales everything MoveToPoint produced.
    /// </summary>
    public float acceleration { get { return _acc * speedHandycap; } }
    public float steering { get { return _steer; } }
    public bool isAI { get { return true; } }
    public PlayerObj ClosestPlayer { get { return _closestPlayer; } }
    #endregion

    public void ClearStacks()
    {
        aggression.Clear();
        collisionAvoidance.Clear();
        cornerCutting.Clear();
        drafting.Clear();
    }

    /// <summary>
    /// True when no other living player was found; every calculation that depends on an opponent
    /// then reports no point.
    /// </summary>
    private bool lastAlive { get { return _closestPlayer == null; } }
    #region UNITY STUFF
    private void Awake()
    {
        player = GetComponent<PlayerObj>();
        // Both arrays have five entries, one per candidate point, in the fixed order track,
        // aggression, draft, cut, fear; CalculateWeightedAverage needs their lengths to match.
        _points = new Vector3[5];
        _weights = new float[_points.Length];
    }
    [SerializeField] float[] _weights;
    [SerializeField] Vector3[] _points;
    private void FixedUpdate()
    {
        if (!player.playerIsAI)
        {
            this.enabled = false;
            return;
        }

        if (!player.isAlive)
        {
            return;
        }


        if (GameStyle.currentStyle != null && GameStyle.currentStyle.style == GameStyle.Style.Battle)
            arenaAggressionModifier = 40000;
        else
            arenaAggressionModifier = 1;
       

        // The closest player must be refreshed before CalculatePoints, because the aggression,
        // draft and fear points all read it.
        _closestPlayer = FindClosestPlayer();
        CalculatePoints();
        MoveToPoint(targetPoint);
    }
    #endregion
    #region AI PATHING
    void MoveToPoint(Vector3 point)
    {
        // Steering is the angle as a share of the wheel's limit on that side, clamped to 0–1. For
        // example, 15° right with angleRight 30 gives 0.5, and the default curve then gives a
        // throttle of 0.575.
        Vector3 dir = point - transform.position;
        dir = dir.normalized;
        bool isReversing = false;
        // Angles beyond 90 degrees either side mean the target is behind, so the car reverses. The
        // angle is measured from the tail, so 120 becomes -60 and steering flips, which is the
        // direction needed while backing up.
        float angle = Vector3.SignedAngle(transform.forward, dir, Vector3.up);
        if (angle > 90)
        {
            isReversing = true;
            angle = angle - 180;
        }
        else if (angle < -90)
        {
            isReversing = true;
            angle = angle + 180;
        }

        if (angle > 0)
        {
            _steer = Mathf.Clamp(angle / vehicle.wheels.angleRight, 0, 1);
        }
        else
        { 
            _steer = -Mathf.Clamp(angle / vehicle.wheels.angleLeft, 0, 1);
        }
        _acc = accelerationSteerCurve.Evaluate(Mathf.Abs(_steer));

        if(isReversing) 
            _acc *= -1;
    }

    /// <summary>
    /// Every Calc method runs on every step, even when its weight ends up 0, so _prevNode and the
    /// cut state keep updating. The cut point needs the track point. The fear point alone does not
    /// count as a target, so without the track, aggression or draft points the car aims 2 units
    /// straight ahead.
    /// </summary>
    void CalculatePoints()
    {
        //points

        bool doesAggressionExist = CalcAggressionPoint();
        bool doesDraftExist = CalcDraftPoint();
        bool doesTrackExist = CalcTrackPoint();
        bool doesFearExist = CalcFearPoint();
        bool doesCutExist = doesTrackExist && CalcCutPoint(trackPoint);
        if (!doesAggressionExist && !doesDraftExist && !doesTrackExist)
        {
            targetPoint = transform.position + transform.forward * 2;
            return;
        }

        _points[0] = trackPoint;
        _points[1] = aggressionPoint;
        _points[2] = draftingPoint;
        _points[3] = cutPoint;
        _points[4] = fearPoint;

        #region weights

        _weights[0] = doesTrackExist ? trackWeight : 0;

        _weights[1] = doesAggressionExist ? aggression.Collapse() * arenaAggressionModifier : 0;

        _weights[2] = doesDraftExist ? drafting.Collapse() : 0;
        _weights[3] = doesCutExist ? cornerCutting.Collapse() : 0;
        _weights[4] = doesFearExist ? collisionAvoidance.Collapse() : 0;
        #endregion
        // Points with weight 0 add nothing. For example, track (0, 0, 10) at weight 0.5 and
        // aggression (4, 0, 10) at weight 1 blend to about (2.67, 0, 10).
        targetPoint = CalculateWeightedAverage(_points, _weights);

        // Perlin noise, roughly 0 to 1, is centred on 0 and scaled by 10 and by
        // JammerHurtingMeAmount, moving the target up to about 5 units sideways along the car's
        // right.
        targetPoint += vehicle.transform.right * (Mathf.PerlinNoise(Time.fixedTime, jammerPerlinOffset) - 0.5f) * 10f * vehicle.JammerHurtingMeAmount();
    }

    /// <summary>
    /// Probes draftLookAhead ahead of the car and asks the closest player's drafting controller for
    /// the nearest collider, passing 100. A collider more than maxAngleOfAttack off the car's
    /// heading is ignored.
    /// </summary>
    private bool CalcDraftPoint()
    {
        if (lastAlive)
            return false;

        Vector3 dPoint = transform.position + transform.forward * draftLookAhead; ;
        Collider closestCollider = _closestPlayer.draftingController.GetClosestCollider(dPoint, 100);
        if (closestCollider == null)
            return false;
        Vector3 needDir = (closestCollider.transform.position - transform.position).normalized;
        if (Vector3.Angle(transform.forward, needDir) > maxAngleOfAttack)
            return false;
        draftingPoint = closestCollider.transform.position;
        return true;
    }
    /// <summary>
    /// Targets the closest player only while they are within maxAngleOfAttack of the car's heading.
    /// </summary>
    private bool CalcAggressionPoint()
    {
        if (lastAlive)
            return false;
        Vector3 needDir = (_closestPlayer.transform.position - transform.position).normalized;
        if (Vector3.Angle(transform.forward, needDir) > maxAngleOfAttack)
            return false;
        aggressionPoint = _closestPlayer.transform.position;
        return true;
    }
    /// <summary>
    /// Places a point fearStrength (about 25, re-rolled each call) directly away from the closest
    /// player. Unlike aggression, there is no angle limit, so it exists whenever an opponent does.
    /// </summary>
    private bool CalcFearPoint()
    {
        if (lastAlive)
            return false;
        Vector3 needDir = (_closestPlayer.transform.position - transform.position).normalized;
        fearPoint = transform.position - needDir * fearStrength;
        return true;
    }

    bool CalcTrackPoint()
    {
        if (!LevelManager.referenced)
            return false;
        Rail aiRail = LevelManager.instance.aiRail;
        bool spawning = false;
        if (GameController.instance.state == GameController.State.RoundIntro) { spawning = true; }
        if (vehicle.isRespawning) { spawning = true; }
        // While spawning or respawning the car may be anywhere, so the whole rail is searched.
        // Otherwise only 30 nodes around the previous node are searched.
        int searchDistance = (spawning) ? aiRail.totalNodes : 30; //Optimisation, narrow search window.

        _prevNode = aiRail.GetNearestNodeIndex(transform.position, _prevNode, searchDistance);
        // This offset is added to the node index. Jamming shortens it: 30 with no jamming, 7.5 at
        // full jamming.
        float samplePosition = trackLookAhead / Mathf.Lerp(1,4, vehicle.JammerHurtingMeAmount()); ;

        PositionRotation track = aiRail.GetPositionRotationAtIndex(_prevNode + samplePosition);
        trackPoint = track.position;
        return true;
    }

    /// <summary>
    /// Offsets the track point sideways along the perpendicular to the flat direction to the track,
    /// which keeps the car cutting to one side for a while.
    /// </summary>
    bool CalcCutPoint(Vector3 track)
    {
        if (!LevelManager.referenced)
            return false;

        Vector3 toTrack = track - transform.position;
        toTrack.y = 0;
        toTrack.Normalize();
        Vector3 left = Vector3.Cross(toTrack, Vector3.up);

        // Each read re-rolls the offset range, so every new cut gets a slightly different span.
        float cutMinium = sideOffsetMinium;
        float cutMaxium = sideOffsetMaxium;

        // True once the last cut began more than straightImpatience seconds ago, which lets a new
        // cut start even on a straight.
        bool timeout = Time.time - _lastCutTime > straightImpatience;


        Vector3 planarForward = transform.forward;
        planarForward.y = 0;
        planarForward.Normalize();

        _currentCutAngle = Vector3.SignedAngle(planarForward, toTrack, transform.up);
        // A cut starts when the track bends past allowedCutAngle, or when the last cut started
        // longer ago than the timeout. A positive angle starts a +1 cut and a negative one starts
        // a -1 cut. On a timeout with no side recorded the +1 branch runs first, and the
        // !_isCutting check stops the second branch from overriding it.
        if (!_isCutting)
        {
            if (timeout || _currentCutAngle > allowedCutAngle)
            {
                if (_lastCutSide <= 0)
                {
                    _lastCutOffset = Random.Range(cutMinium, cutMaxium);
                    _lastCutSide = 1;
                    _lastCutTime = Time.time;
                    _isCutting = true;
                }
            }
            if (timeout || _currentCutAngle < -allowedCutAngle)
            {
                if (!_isCutting && _lastCutSide >= 0)
                {
                    _lastCutOffset = -Random.Range(cutMinium, cutMaxium);
                    _lastCutSide = -1;
                    _lastCutTime = Time.time;
                    _isCutting = true;
                }
            }
        }
        else if (Time.time - _lastCutTime > 1.5f && _currentCutAngle > -allowedCutAngle / 2 && _currentCutAngle < allowedCutAngle / 2)
        {
            _lastCutSide = 0;
            _isCutting = false;
        }

        // Cutting shrinks with speed. For example, cutAmount 0.5 at half of maxiumCutVelocity
        // gives 0.25, and with an offset of 0.5 the cut point lies 0.125 units to the side. Above
        // maxiumCutVelocity the factor turns negative and the offset switches sides.
        float cutMagnitude = cutAmount * (1 - (vehicle.rigidbody.velocity.magnitude / maxiumCutVelocity));

        float offSet = cutMagnitude * _lastCutOffset;



        cutPoint = track + (left * offSet);
        return true;
    }



    #endregion
    #region UTILITY
    /// <summary>
    /// If the array lengths differ it logs and returns the world origin.
    /// </summary>
    private Vector3 CalculateWeightedAverage(Vector3[] vectors, float[] weights)
    {
        if (weights.Length != vectors.Length)
        {
            Debug.LogError("Mismatch Arrays");
            return Vector3.zero;
        }
        Vector3 sum = Vector3.zero;
        float totalWeight = 0;
        for (int i = 0; i < vectors.Length; i++)
        {
            sum += vectors[i] * weights[i];
            totalWeight += weights[i];
        }
        return sum / totalWeight;
    }
    // Find the average position of all alive players (Except us)
    Vector3 FindAdveragePlayerPosition()
    {
        Vector3 sum = Vector3.zero;
        int amount = 0;
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            PlayerObj obj = GameController.instance.playersEnabled[i];
            if (obj == player)
                continue;
            if (!obj.isAlive)
                continue;
            sum += obj.transform.position;
            amount++;
        }

        return sum / amount;
    }
    /// <summary>
    /// Compares squared distances to avoid square roots; on a tie the first player found is kept.
    /// Returns null when no other player is alive.
    /// </summary>
    PlayerObj FindClosestPlayer()
    {

        PlayerObj target = null;
        float distance = float.PositiveInfinity;
        for (int i = 0; i < GameController.instance.playersEnabled.Length; i++)
        {
            PlayerObj obj = GameController.instance.playersEnabled[i];
            if (obj == player)
                continue;
            if (!obj.isAlive)
                continue;
            float dis = (obj.transform.position - transform.position).sqrMagnitude;
            if (dis < distance)
            {
                target = obj;
                distance = dis;
            }
        }

        return target;
    }
    #endregion

    #region DEBUG SUPPORT
    public float drawGizmosScale = 0.25f;
    /// <summary>
    /// Runs CalculatePoints again while the object is selected in play mode, so drawing also moves
    /// _prevNode and the cut state and re-rolls the random values.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (drawGizmosScale <= 0)
            return;
        if (!Application.isPlaying)
            return;

        CalculatePoints();
        Vector3 up = Vector3.up;
        Gizmos.color = Color.cyan;
        Gizmos.DrawSphere(targetPoint + up, drawGizmosScale);
        Gizmos.DrawLine(targetPoint + up, transform.position);


        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(aggressionPoint + up, drawGizmosScale); //Aggression
        Gizmos.DrawCube(trackPoint + up, Vector3.one * drawGizmosScale); //Track

        Gizmos.DrawWireSphere(draftingPoint + up, drawGizmosScale); //Draft
        Gizmos.DrawWireCube(cutPoint + up, Vector3.one * drawGizmosScale); //Cut


        Gizmos.DrawWireSphere(fearPoint + up, drawGizmosScale); //Fear
        Gizmos.DrawWireCube(fearPoint + up, Vector3.one * drawGizmosScale); //Fear



        Gizmos.DrawLine(aggressionPoint + up, targetPoint); //Way
        Gizmos.DrawLine(trackPoint + up, targetPoint);
        Gizmos.DrawLine(cutPoint + up, trackPoint + up);
        Gizmos.DrawLine(draftingPoint + up, targetPoint);
        Gizmos.DrawLine(fearPoint + up, targetPoint);

        if (_closestPlayer != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(_closestPlayer.transform.position, transform.position);
            // The red box has the closest player's body width and a fixed height of 1 and length
            // of 2.
            Gizmos.DrawWireCube(_closestPlayer.transform.position, new Vector3(_closestPlayer.vehicleBodies.width, 1, 2));
        }
    }
    #endregion
}

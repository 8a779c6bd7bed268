using UnityEngine;

using System;

/// <summary>
/// Singleton for touch and mouse input. It turns a press into a tap (target or move), a camera drag
/// with coasting afterwards, or a two-finger pinch zoom.
/// </summary>
public class InputController : MonoBehaviour {

    /// <summary>
    /// A hold longer than this becomes a drag even without movement, so a long press never counts
    /// as a tap.
    /// </summary>
    public float            DragTimeThreshold           = 0.2f;          // 0.2 seconds to start dragging
    [Range(0f, 1f)]
    public float            DragDistanceThreshold       = 0.02f;        // 2% of the screen size before it is considered a drag
    public float            MaxCoastingDuration         = 1f;           // Max coasting duration in seconds

    private static InputController  m_instance;                         // Singleton
    public  static InputController  Instance            { get { return m_instance; } }

    public System.Action                Attack1;
    public System.Action                Attack2;
    public System.Action                AbilityReturn;

    public System.Action<bool>          PauseEvent;

    private bool                        m_enableInput = true;

    public System.Action<Transform>     ActionTower;                          // When clicking on a tower
    public System.Action<Transform>     ActionEnemy;                          // When clicking on an enemy
    public System.Action<Transform>     ActionBase;                           // When clicking on an enemy base
    public System.Action<Vector3>       ActionMove;                           // When clicking on anything else
    public System.Action<Transform>     ActionEasterEgg;                      // When clicking on an easter egg
    public Transform                    InputPivot;

    public Vector3                      GroundNormal;
    public Vector3                      GroundPoint;
    private Plane                       m_groundPlane; 

    private bool                        m_isUITriggered;                // If the user has pressed an UI button
    private bool                        m_isDragging;                   // If the user is dragging the camera
    private bool                        m_isCoasting;                   // If the camera is coasting after let dragging
    private bool                        m_isPinching;                   // Pinch Camera in and out

    private float                       m_clickDuration;                // Time it was clicked
    private Vector2                     m_clickTotalDisplacement;       // How much the "click" has been dragged in total (always positive)
    private Vector2                     m_clickScreenStartPosition;     // Starting point of the click (Screen)
    private Vector2                     m_clickScreenPreviousPosition;  // Position of the click on the previous frame (Screen)
    private Vector3                     m_clickWorldStartPosition;      // Starting point of the click (World)
    private Vector3                     m_clickWorldPreviousPosition;   // Position of the click on the previous frame (World)
    private Vector3                     m_dragSpeed;                    // How fast is the click being dragged

    private Vector3                     m_coastingSpeed;                // Coasting speed of the click
    private Vector3                     m_coastingStartWorldPosition;   // Start position of the click
    private Vector2                     m_coastingScreenPosition;
    private float                       m_coastingDuration;             // How long has passed since the coasting was triggered

    private float                                   m_dragAspectRatio;  // Screen aspect ratio to convert the drag correctly
    private RaycastHit                              m_currentRaycastHit;                    // Last time an item was hit
    private Transform                               m_currentObjectClicked;                 // What object was clicked by the user
    private Vector3                                 m_currentObjectClickedHitPoint  = Vector3.zero;     // What HitPoint from clicked object

    private FeedbackDispatcher                      m_feedbackDispatcher;

    // --PINCH--
    private float                       m_dragDuration;                 // How long the player has been holding one or more touches
    private Vector2                     m_touchOneStart;                // position of first touch
    private Vector2                     m_touchTwoStart;                // position of second touch
    private int                         m_touchOneFingerId;             // fingerId of first touch
    private int                         m_touchTwoFingerId;             // fingerId of second touch
    private float                       m_initialPinchDistance;         // The distance between the two fingers, when they first pinched
    private float                       m_currentCameraFov = 25.0F;     // Current FOV of the camera


    // Use this for initialization
    protected virtual void Awake() {
        // If there is no existing InputController, initialize this one
        if (m_instance != null) {
            // Only the duplicate component is removed. Its GameObject and the first instance stay.
            Destroy(this);
            return;
        }

        m_instance = this;
    }

    protected virtual void OnDestroy() {
        // Only the registered instance clears the slot, so destroying a duplicate leaves the
        // singleton in place.
        if (m_instance == this) m_instance = null;
    }

    // Use this for initialization
    protected virtual void Start() {
        m_groundPlane = new Plane(GroundNormal, GroundPoint);
        m_feedbackDispatcher = GetComponent<FeedbackDispatcher>();
        // Fixed at Start. For example, 1080 high by 1920 wide gives 0.5625.
        m_dragAspectRatio = (float) Screen.height / Screen.width;
    }

    // Called once per frame
    protected virtual void Update() {
        // An IMGUI control owns the mouse this frame, so game input is skipped.
        if (GUIUtility.hotControl != 0) {
            return;
        }
        // Disabled input also freezes coasting and pinch-end detection, because nothing below
        // runs.
        if (!m_enableInput) {
            return;
        }
        // When the pinch stops 
        if (m_isPinching && Input.touchCount == 0) {
            m_isPinching = false;
        }

        // There are multiple touches, so it's a pinch gesture
        if (Input.touchCount >= 2) {
            ProcessPinch();
        } else {

            // Process camera control input if not pinching. Otherwise PROCESS PINCH
            if (!m_isPinching) {
                ProcessInput();
            }
        }
    }

    #region Input
    // Processes camera control when trigger actions are recognized
    void ProcessInput() {
        // Input action flags
        bool actionButtonDown = Input.GetMouseButtonDown(0);
        bool actionButtonHold = Input.GetMouseButton(0);
        bool actionButtonUp = Input.GetMouseButtonUp(0);

        // IsUITriggered flag is to avoid getting the click event twice when the UI is triggered
        // however, IsUITriggered must be restored when click up
        // IMPORTANT: Restart IsUITriggered to false before any input verifications
        if (actionButtonUp && m_isUITriggered) {
            m_isUITriggered = false;
            return;
        }

        // Coasting camera
        if (m_isCoasting) ProcessCoasting();

        // Don't do anything if this frame has no input //OR// if it was triggered from UI
        if (((!actionButtonHold && !actionButtonDown && !actionButtonUp && !m_isCoasting)) || m_isUITriggered) return;

        Vector3 clickPosition = Input.mousePosition;

        if (actionButtonDown) {
            // Ignore clicks that hit UI
            if (HasClickedOnUI(clickPosition)) {
                // Block processes of normal click when the UI is triggered
                m_isUITriggered = true;
                return; // Skip process of action down
            }
            // Execute button down events
            ProcessButtonDown(clickPosition);
        }

        // Check if a player has clicked something
        CheckObjectClicked(clickPosition);

        if (actionButtonHold) {
            // Execute button hold/drag events
            ProcessButtonHold(clickPosition);
        }

        if (actionButtonUp) {
            // Execute button up events
            ProcessButtonUp();
        }
    }

    // Processes coasting of camera
    void ProcessCoasting() {                                                        // Case: TimeScale = Zero
        // While paused, coasting is frozen without using up its duration.
        if (Mathf.Approximately(Time.timeScale, 0)) return;
        
        // The speed decays linearly from the release drag speed to zero. With MaxCoastingDuration
        // 1, after 0.25 s it is 75% of the drag speed.
        m_coastingSpeed         = Vector3.Lerp(m_dragSpeed, Vector2.zero, (MaxCoastingDuration - m_coastingDuration) / MaxCoastingDuration);
        m_coastingDuration      = m_coastingDuration - Time.deltaTime;

        if (m_coastingDuration <= 0) {
            StopCoasting();
            return;                                                                 // Case: Coasting Finished Execution
        }

        // The virtual pointer advances by the per-frame drag delta in pixels (its y unscaled from
        // the aspect ratio). The camera is moved so the ground point first under it stays under it.
        m_coastingScreenPosition += new Vector2(m_coastingSpeed.x, m_coastingSpeed.y / m_dragAspectRatio);
        float enter;
        Ray ray = Camera.main.ScreenPointToRay(m_coastingScreenPosition);

        if (m_groundPlane.Raycast(ray, out enter)) {
            Vector3 hitPoint            = ray.GetPoint(enter);
            Vector3 cameraPosition      = GameController.Instance.CameraController.transform.position;
            Vector3 offSetWorldPosition = m_coastingStartWorldPosition - hitPoint;
            Vector3 newPosition         = (cameraPosition + offSetWorldPosition);
            if (!GameController.Instance.CameraController.SetCameraPosition(newPosition, false)) {
                StopCoasting();
                return;                                                             // Case: New position is outside boundaries
            }
        }
        
    }

    /// <summary>
    /// Needs the last drag speed and previous screen position from ProcessButtonHold.
    /// </summary>
    void StartCoasting() {
        GameController.Instance.CameraController.DisableLerp();
        m_isCoasting        = true;
        m_coastingDuration  = MaxCoastingDuration;
        m_coastingScreenPosition = m_clickScreenPreviousPosition;                   // Start Coasting at Previous Clicked Position

        float enter;
        Ray ray = Camera.main.ScreenPointToRay(m_coastingScreenPosition);

        if (m_groundPlane.Raycast(ray, out enter)) {
            m_coastingStartWorldPosition = ray.GetPoint(enter);
        }
        else {
            // m_isCoasting is already true here, so StopCoasting does re-enable camera lerp.
            StopCoasting();
            return;
        }

        // Takes the first coasting step on the release frame itself.
        ProcessCoasting();
    }

    public void StopCoasting() {
        // The guard keeps EnableLerp and the speed reset from running when no coasting is active.
        if (m_isCoasting ) {
            GameController.Instance.CameraController.EnableLerp();
            m_isCoasting     = false;
            m_dragSpeed      = Vector3.zero;
        }
    }


    void ProcessButtonDown(Vector3 p_clickPosition) {
        // The hold handler runs in the same frame as the press and adds deltaTime, which brings
        // this to 0.
        m_clickDuration                 = -Time.deltaTime;                          // Initialize this value at -deltatime so that it's 0 on the first Update.
        m_clickScreenStartPosition      = p_clickPosition;
        m_clickScreenPreviousPosition   = m_clickScreenStartPosition;
        m_clickTotalDisplacement        = Vector2.zero;
        m_isDragging                    = false;

        StopCoasting();                                                             // Stops coasting
    }

    void ProcessButtonHold(Vector2 p_clickPosition) {
        m_clickDuration += Time.deltaTime;

        // Because y is scaled by height/width and later divided by height, both axes end up
        // measured as a fraction of screen width.
        Vector2 clickDrag = new Vector2(p_clickPosition.x - m_clickScreenPreviousPosition.x, (p_clickPosition.y - m_clickScreenPreviousPosition.y) * m_dragAspectRatio);
        m_clickScreenPreviousPosition = p_clickPosition;

        // Ignore small drags (less than 2% of the screen)
        if (!m_isDragging) {
            var clickDragAbs        = new Vector2(Mathf.Abs(clickDrag.x), Mathf.Abs(clickDrag.y));
            m_clickTotalDisplacement += clickDragAbs;
            var totalDist           = (m_clickTotalDisplacement.x / Screen.width) + (m_clickTotalDisplacement.y / Screen.height);

            // Only checked until a drag starts. After that every hold frame moves the camera.
            if (totalDist >= DragDistanceThreshold || m_clickDuration > DragTimeThreshold) {
                GameController.Instance.CameraController.DisableLerp();
                m_isDragging = true;

                float enter;
                Ray ray = Camera.main.ScreenPointToRay(p_clickPosition);

                if (m_groundPlane.Raycast(ray, out enter)) {
                    m_clickWorldStartPosition = ray.GetPoint(enter);
                }
                else {
                    Debug.LogWarning("Raycast failed @ InputController.ProcessInput(). Please check parameters.");
                    // If the ground plane is missed, the anchor falls back to the last object hit
                    // point. That point is never reset on a miss.
                    m_clickWorldStartPosition = m_currentObjectClickedHitPoint;
                }
                
                GameController.Instance.CameraController.SetDragStartPosition(m_clickWorldStartPosition);
            }   
        }
        
        // The first frame of the drag, clickDrag will always be 0, since no movement occurred.
        if (m_isDragging) {
            m_dragSpeed = clickDrag;
            float enter;
            Ray ray = Camera.main.ScreenPointToRay(p_clickPosition);

            if (m_groundPlane.Raycast(ray, out enter)) {
                Vector3 hitPoint = ray.GetPoint(enter);
                Vector3 cameraPosition = GameController.Instance.CameraController.transform.position;
                // Moving the camera by the anchor minus the current ground hit keeps the grabbed
                // ground point under the finger.
                Vector3 offSetWorldPosition = m_clickWorldStartPosition - hitPoint;
                Vector3 newPosition = cameraPosition + offSetWorldPosition;
                // If the camera refuses the position, the anchor is re-taken at the current
                // pointer. Later movement is then measured from here.
                if (!GameController.Instance.CameraController.SetCameraPosition(newPosition, true)) {
                    float enter2;
                    Ray ray2 = Camera.main.ScreenPointToRay(p_clickPosition);
                    if (m_groundPlane.Raycast(ray2, out enter2)) {
                        m_clickWorldStartPosition = ray2.GetPoint(enter2);
                    }
                    else {
                        Debug.LogWarning("Raycast failed @ InputController.ProcessInput() while dragging. Please check parameters.");
                        m_clickWorldStartPosition = m_currentObjectClickedHitPoint;
                    }

                }
            }
        }
    }

    void ProcessButtonUp() {
        // If the drag finished, start coasting
        // Otherwise, this was a click. We check what the user clicked and trigger the appropriate event
        if (m_isDragging) {
            m_isDragging = false;
            // A finished drag never also fires a tap action.
            StartCoasting();
        }
        else
            ActionClick(m_currentObjectClicked, m_currentObjectClickedHitPoint);
    }

    /// <summary>
    /// Zoom is relative to the FOV and finger distance captured at pinch start, so it does not
    /// compound from frame to frame.
    /// </summary>
    void ProcessPinch() {
        // Stops coasting/dragging and starts to pinch in/out; the camera lerp that they turned off
        // comes back.
        if (m_isDragging) GameController.Instance.CameraController.EnableLerp();
        m_isDragging = false;
        StopCoasting();

        if (!m_isPinching) {
            m_isPinching = true;

            m_touchOneFingerId = Input.GetTouch(0).fingerId;
            m_touchTwoFingerId = Input.GetTouch(1).fingerId;
            m_touchOneStart = Input.GetTouch(0).position;
            m_touchTwoStart = Input.GetTouch(1).position;
            m_currentCameraFov = GameController.Instance.CameraController.CurrentCamera.fieldOfView;
            m_initialPinchDistance = Vector2.Distance(m_touchOneStart, m_touchTwoStart);
        }

        // The two fingers are looked up by fingerId, which is not an index into the touches.
        float pinchDistance = Vector2.Distance(Array.Find(Input.touches, t => t.fingerId == m_touchOneFingerId).position, Array.Find(Input.touches, t => t.fingerId == m_touchTwoFingerId).position);
        // Spreading the fingers from 200 px to 400 px gives 0.5, so an FOV of 25 becomes 12.5
        // (zoom in).
        float zoomRatio = m_initialPinchDistance / pinchDistance;    // is inverted because to acomplish the right feeding effect
        float newCameraFov = m_currentCameraFov * zoomRatio;
        GameController.Instance.CameraController.SetFOV(newCameraFov);
    }
    #endregion

    #region Actions
    // Checks for UI
    bool HasClickedOnUI(Vector3 p_position) {
        // Uses the NGUI UI camera and tests only the UI layer.
        Ray ray = UICamera.currentCamera.ScreenPointToRay(p_position);

        // Perform raycast from this action

        if (Physics.Raycast(ray, out m_currentRaycastHit, Mathf.Infinity, (1 << LayerMask.NameToLayer("UI")))) {
            return true;
            
        }
        return false;
    }

    bool CheckObjectClicked(Vector3 p_position) {
        m_currentObjectClicked = null;
        Ray ray = Camera.main.ScreenPointToRay(p_position);
        
        // Player and AlliedMinionDestroyer colliders are ignored, so taps pass through them to
        // whatever lies behind.
        if (Physics.Raycast(ray, out m_currentRaycastHit, Mathf.Infinity, ~((1 << LayerMask.NameToLayer("Player")) | 
                                                                            (1 << LayerMask.NameToLayer("AlliedMinionDestroyer"))))) {
            
            m_currentObjectClicked          = m_currentRaycastHit.transform;
            m_currentObjectClickedHitPoint  = m_currentRaycastHit.point;
          
            return true;
        }
        return false;
    }
 
    /// <summary>
    /// The callback is optional. The camera refocuses on the active hero either way.
    /// </summary>
    public void ActionButton0() {
        if (this.Attack1 != null) {
            this.Attack1();
        }
        FocusHero();
    }

    public void ActionButton1() {
        if (this.Attack2 != null) {
            this.Attack2();
        }
        FocusHero();
    }

    public void ActionButtonReturn() {
        if (this.AbilityReturn != null) {
            this.AbilityReturn();
        }
        FocusHero();
    }

    /// <summary>
    /// Dispatches a tap by the hit object's layer. A null target, meaning nothing was hit, is
    /// ignored.
    /// </summary>
    void ActionClick(Transform p_target, Vector3 p_touchPosition) {
        if (p_target == null) {
            Debug.Log("InputController.ActionClick(): Couldn't find movement target.");
            return;
        }

        if (!GameController.Instance.CameraController.IsFollowingTarget) {
            GameController.Instance.CameraController.DelayFollow(2f);
        }

        if (p_target.gameObject.layer == LayerMask.NameToLayer("Tower")) {
            // Tower colliders are expected on a child of the object that carries Tower, or on a
            // top-level tower itself.
            Tower targetTower = (p_target.parent != null ? p_target.parent : p_target).gameObject.GetComponent<Tower>();
            if (targetTower == null) {
                Debug.LogWarning("InputController.ActionClick: Could not check if tower is allied. Ignoring condition.");
                if (this.ActionTower != null) {
                    this.ActionTower(p_target);
                }
                return;
            }
            if (targetTower.IsEnemy) {
                if (this.ActionTower != null) {
                    this.ActionTower(p_target);
                }
            }
            else {
                RaycastHit enemyOrBase;
                // Tapping an allied tower re-casts from the press start position with the Tower
                // layer excluded. The tap therefore acts on what is behind the tower. The
                // recursion cannot hit a tower again.
                Ray ray = Camera.main.ScreenPointToRay(m_clickScreenStartPosition);
                
                if (Physics.Raycast(ray, out enemyOrBase, Mathf.Infinity, ~((1 << LayerMask.NameToLayer("Player")) |
                                                                            (1 << LayerMask.NameToLayer("Tower")) | 
                                                                            (1 << LayerMask.NameToLayer("AlliedMinionDestroyer"))))) {
                    ActionClick(enemyOrBase.transform, enemyOrBase.point);
                }
            }
        }
        else if (p_target.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
            if (this.ActionEnemy != null) {
                this.ActionEnemy(p_target);
            }
        }
        else if (p_target.gameObject.layer == LayerMask.NameToLayer("Base")) {
            if (this.ActionBase != null) {
                this.ActionBase(p_target);
            }
        }
        else if (p_target.gameObject.layer == LayerMask.NameToLayer("EasterEgg")) {
            if (this.ActionEasterEgg != null) {
                this.ActionEasterEgg(p_target);
            }
        }
        else {
            Move(p_touchPosition);
        }
    }

    void Move(Vector3 p_position) {
        if (this.ActionMove != null) {
            // The move marker is placed 0.1 units above the tapped point.
            InputPivot.position = p_position + Vector3.up * 0.1f;
            // Feedback and the TapToMove event only happen when a move listener exists.
            m_feedbackDispatcher.Play("click");
            this.ActionMove(p_position);
            GameEventController.FireEvent(GameEventType.TapToMove);
        }
    }
    #endregion
    
    // Methods for enabling and disabling input

    public void EnableInput() {
        m_enableInput = true;
    }
    public void DisableInput() {
        m_enableInput = false;
    }

    private void FocusHero() {
        GameController.Instance.CameraController.SetFollowTarget(GameController.Instance.ActiveHero, true);
    }
}

using UnityEngine;
using System.Collections.Generic;

namespace Lightning
{
    /// <summary>
    /// This class used to add lightning functionality to game objects.
    /// </summary>
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public class LightningObject : MonoBehaviour
    {

        #region кавааник

        /// <summary>
        /// Path passed to Gizmos.DrawIcon. It can be reassigned through GizmoIconPath.
        /// </summary>
        internal const string DefaultGizmoIconPath = "../Lightning/Resources/Gizmos/LightningObject Icon.png";
        internal static string GizmoIconPath = DefaultGizmoIconPath;
        internal delegate UnityEngine.GameObject GetSelectionFunc();
        /// <summary>
        /// Returns null by default, so OnDrawGizmos shows strike lines only through
        /// OnDrawGizmosSelected until a selection source is assigned.
        /// </summary>
        internal static GetSelectionFunc GetSelection = delegate () { return null; };
        #endregion



        #region public



        /// <summary>
        /// Sideways displacement of segment joints, relative to the strike length
        /// </summary>
        /// <remarks>This is geometry-creation factor which mean to be used from any code</remarks>
        [SerializeField]
        public float NormalOffsetAmountFactor = 0.1f;

        /// <summary>
        /// Specifies how much sub generation lightning is smaller than parent.
        /// </summary>
        /// <remarks>This is geometry-creation factor which mean to be used from any code</remarks>
        [SerializeField]
        public float SubGenerationMagnitude = 0.7f;

        /// <summary>
        /// Duration of a lightning strike
        /// </summary>
        /// <remarks>This is geometry-creation factor which mean to be used from any code</remarks>
        [SerializeField]
        public float LightningDuration = 1;

        /// <summary>
        /// Strike target
        /// </summary>
        [SerializeField]
        public Transform Target;

        /// <summary>
        /// Orients the strike towards the main camera
        /// </summary>
        [SerializeField]
        public bool OrientUpToCamera;

        /// <summary>
        /// number of generations. Effects how deep the strike will be. 
        /// Make it smaller if lightning stroke is quite long or if it is rendered as camera background
        /// </summary>
        /// <remarks>This is geometry-creation factor which mean to be used from any code</remarks>
        [SerializeField]
        internal int complexityLevel = 5;


        /// <summary>
        /// specifying sub generation complexity level. Changes the number of child strike grenerations 
        /// that will be created with this generation.
        /// </summary>
        [SerializeField]
        internal int generationsCount;












        /// <summary>
        /// GenerationCount maps to complexityLevel, and SubGenerationRate maps to generationsCount.
        /// The names are swapped relative to the fields.
        /// </summary>
        public int GenerationCount { get { return complexityLevel; } }

        public int SubGenerationRate { get { return generationsCount; } }

        public LightningRenderingType LightningType
        {
            get { return lightningRenderingType; }
        }

        /// <summary>
        /// How the lightning is shown
        /// </summary>
        public enum LightningRenderingType
        {
            SimpleAndKeepPosition, ContinuousRestrikeAndFollow
        }


        /// <summary>
        /// LightningType property. Determines lightning creation concept
        /// </summary>
        [SerializeField]
        internal LightningRenderingType lightningRenderingType;


        #endregion
        #region internal




        /// <summary>
        /// Main camera transform. You will need to assign the custom camera to imitate
        /// lightning in the background. This transform used for upVector computation.
        /// </summary>
        [SerializeField]
        internal Transform mainCameraTransform;


        /// <summary>
        /// Set once initialization has completed.
        /// </summary>
        internal bool isEditorValuesValid = false;

        internal MeshFilter LightningMeshFilter
        {
            get
            {
                // Lazily fetched, because callers can reach this before Init has run.
                if (lightningMeshFilter == null)
                {
                    lightningMeshFilter = gameObject.GetComponent<MeshFilter>();
                }
                return lightningMeshFilter;
            }
        }


        /// <summary>
        /// Specify target position and show lightning
        /// </summary>
        public void Show(Transform target)
        {
            this.Target = target;
            // Target must not be null, because its position is read immediately.
            ShowFromMeToTarget(Target.position);
        }

        /// <summary>
        /// Specify target position in world space and show lightning
        /// </summary>
        public void Show(Vector3 wsTarget)
        {
            // Clearing Target stops the follow mode from overwriting this fixed point.
            Target = null;
            ShowFromMeToTarget(wsTarget);
        }

        #endregion
        #region private
        float currentTime = 1;


        Vector3 lsStartPoint = Vector3.zero;
        Vector3 lsEndPoint = Vector3.zero;
        Vector3 wsEndPoint = Vector3.zero;

        /// <summary>
        /// Reference to mesh filter of a game object
        /// </summary>
        MeshFilter lightningMeshFilter;
        /// <summary>
        /// Lightning mesh instance
        /// </summary>
        LightningMesh lMesh;
        /// <summary>
        /// Transform component reference
        /// </summary>
        Transform myTransform;


        bool positionReturned = true;
        Vector3 worldPositionBeforeShow = Vector3.zero, localPositionBeforeShow = Vector3.zero;
        Quaternion worldRotationBeforeShow = Quaternion.identity, localRotationBeforeShow = Quaternion.identity;

        bool showCalled = false;


        #endregion
        #region magic




        private void Awake()
        {

            // Init runs first, because Show relies on myTransform and lMesh.
            Init();

            //рендерить вспышку сразу если таргет не нулл
            if (!showCalled && Target != null)
            {
                Show(Target);
            }
        }




        // Update is called once per frame
        private void Update()
        {
            //not initialized yet
            if (!isEditorValuesValid || lMesh == null)
            {
                // Init disables the component when no camera is found, so retrying it here stops
                // once that happens.
                Init();
                return;
            }








            switch (lightningRenderingType)
            {
                case LightningRenderingType.SimpleAndKeepPosition:

                    // When the time is used up, the object goes back to its saved pose and
                    // deactivates itself. Show reactivates it.
                    if (UpdateFading())
                    {
                        RestorePositionAfterShow();
                        gameObject.SetActive(false);
                        return;
                    }
                    else
                    {
                        // Pins the world pose each frame so moving parents do not drag the strike
                        // while it fades.
                        KeepWorldSpacePositionAndRotation();
                        FadeMesh();
                        return;
                    }


                case LightningRenderingType.ContinuousRestrikeAndFollow:
                    // Follow mode tracks a moving target, but the bolt is rebuilt only each time
                    // the timer expires.
                    if (Target != null)
                    {
                        wsEndPoint = Target.position;
                    }
                    if (UpdateFading())
                    {
                        GenerateMeshStrike();
                    }
                    break;

            }





        }



        //инитит и в эдите и перед ударом
        internal void Init()
        {
            //we can import lightning as a prefab or on-it-our. So, the initialization needs to be separate, according to both.
            if (!isEditorValuesValid)
            {
                myTransform = transform;
                lightningMeshFilter = gameObject.GetComponent<MeshFilter>();


                // NotEditable stops the inspector from editing the MeshFilter that the mesh writes
                // into.
                lightningMeshFilter.hideFlags = HideFlags.NotEditable;
                lMesh = new LightningMesh(lightningMeshFilter, complexityLevel, generationsCount, NormalOffsetAmountFactor, SubGenerationMagnitude);

                if (mainCameraTransform == null)
                {
                    // Without a camera the object cannot orient itself, so it logs an error and
                    // disables itself. isEditorValuesValid stays false.
                    if (Camera.main == null)
                    {
                        Debug.LogError("Error: there is no main camera at current scene. Please specify main camera transform manually");
                        this.enabled = false;
                        return;
                    }
                    mainCameraTransform = Camera.main.transform;
                }

                // A negative timer makes the first UpdateFading report expiry at once.
                currentTime = -1;
                positionReturned = true;


                isEditorValuesValid = true;
            }
        }















        /// <summary>
        /// Generates strike according to values defined in the inspector.
        /// Usually invokes once per strike creation.
        /// </summary>
        private void GenerateMeshStrike()
        {
            // The local end point is refreshed only when the transform has moved. hasChanged is
            // never cleared here.
            if (myTransform.hasChanged)//if the object position was changed recently 
            {
                lsEndPoint = myTransform.InverseTransformPoint(wsEndPoint);//convert world space position to local space position 
            }

            // Without a camera (Init found none) the bolt is drawn as if not oriented.
            if (OrientUpToCamera && mainCameraTransform != null)//if lightning depends on camera rotation...
            {
                // The camera position, converted to local space, is used as the up vector, so the
                // bolt's sideways jitter faces the camera.
                Vector3 up = myTransform.InverseTransformPoint(mainCameraTransform.position);
                Lightning.Utils.MathUtils.FastNormalize(ref up);
                lMesh.Update(lsStartPoint, lsEndPoint, up, NormalOffsetAmountFactor, SubGenerationMagnitude);
            }
            else
            {
                lMesh.Update(lsStartPoint, lsEndPoint, NormalOffsetAmountFactor, SubGenerationMagnitude);
            }
        }

        /// <summary>
        /// Sets mesh alpha from the remaining strike time.
        /// </summary>
        private void FadeMesh()
        {
            // Alpha falls linearly from 1 to 0. Example: duration 2 with 0.5 left gives 0.25. A
            // duration of 0 divides by zero.
            lMesh.Alpha = currentTime / LightningDuration;
        }
        /// <summary>
        /// Decrements the internal timer.
        /// Returns true when the strike time has run out (and restarts the timer), false otherwise.
        /// </summary>
        bool UpdateFading()
        {
            currentTime -= Time.deltaTime;
            if (currentTime < 0)
            {
                // The timer is reloaded when it fires, so follow mode re-strikes every
                // LightningDuration seconds.
                currentTime = LightningDuration;
                return true;
            }
            return false;

        }







        /// <summary>
        /// Remembers the transform of the object before the lightning is shown,
        /// so it can be kept in place while shown and restored afterwards.
        /// </summary>
        private void RememberPositionBeforeShow()
        {
            worldPositionBeforeShow = myTransform.position;
            worldRotationBeforeShow = myTransform.rotation;
            localPositionBeforeShow = myTransform.localPosition;
            localRotationBeforeShow = myTransform.localRotation;
            // Restoration becomes armed only after a pose has been recorded.
            positionReturned = false;
        }

        /// <summary>
        /// Invokes when lighntning fade is complete to return transform to initial position.
        /// </summary>
        private void RestorePositionAfterShow()
        {
            // Restores only once for each remembered pose, and in local space, so the parent's
            // current transform is respected.
            if (!positionReturned)
            {
                myTransform.localPosition = localPositionBeforeShow;
                myTransform.localRotation = localRotationBeforeShow;
                positionReturned = true;
            }
        }

        /// <summary>
        /// Basically used to prevent object movement after when you show lightning to target different from current object.
        /// </summary>
        private void KeepWorldSpacePositionAndRotation()
        {
            myTransform.position = worldPositionBeforeShow;
            myTransform.rotation = worldRotationBeforeShow;
        }






        /// <summary>
        /// Common procedure of making new lightning.
        /// </summary>
        private void ShowFromMeToTarget(Vector3 wsTarget)
        {
            showCalled = true;
            gameObject.SetActive(true);
            // Any pose pinned by an unfinished previous strike is undone before the new pose is
            // recorded.
            RestorePositionAfterShow();
            lsStartPoint = new Vector3(0, 0, 0);
            // Local end point worked out before rotating. The start is always the local origin.
            lsEndPoint = myTransform.worldToLocalMatrix.MultiplyPoint(wsTarget);
            wsEndPoint = wsTarget;
            currentTime = LightningDuration;
            // Must come before RememberPositionBeforeShow, so that the rotation toward the target
            // is the pose that gets kept.
            PointToTargetIfChild();
            RememberPositionBeforeShow();
            GenerateMeshStrike();
        }

        /// <summary>
        /// Turns the object to look at the target. If the target is a child of the current object,
        /// the children are detached for the rotation and attached back afterwards, so the target
        /// is not moved along.
        /// </summary>
        internal void PointToTargetIfChild()
        {
            // The object rotates only when OrientUpToCamera is set, despite the method name.
            if (Target != null && OrientUpToCamera)
            {
                if (myTransform == null)
                {
                    myTransform = transform;
                }
                // Children are unparented while the object turns so that LookAt does not swing the
                // target around with it.
                if (Target.IsChildOf(myTransform))
                {
                    List<Transform> childs = new List<Transform>();
                    int childCount = myTransform.childCount;
                    for (int i = 0; i < childCount; i++)
                    {
                        // Each unparented child leaves the list, so the next one is always first.
                        Transform t = myTransform.GetChild(0);
                        childs.Add(t);
                        t.parent = null;
                    }
                    myTransform.LookAt(Target);
                    for (int i = 0; i < childs.Count; i++)
                    {
                        childs[i].parent = myTransform;
                    }
                }
                else
                {
                    myTransform.LookAt(Target);
                }
            }

        }

        /// <summary>
        /// Developer utility. Draws the icon and, when the target is selected, the strike representation.
        /// </summary>
        void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, GizmoIconPath, true);


            // Also draws the strike when the target, rather than this object, is selected.
            if (Target != null && Target.gameObject == GetSelection())
            {
                OnDrawGizmosSelected();
            }
        }

        void OnDrawGizmosSelected()
        {
            if (Target != null)
            {
                DrawStrikeGizmos(transform.position, Target.position);
            }

        }

        void DrawStrikeGizmos(Vector3 from, Vector3 to)
        {
            // Cyan means follow mode and yellow means a single strike.
            if (lightningRenderingType == LightningRenderingType.ContinuousRestrikeAndFollow)
            {
                Gizmos.color = Color.cyan;
            }
            else
            {
                Gizmos.color = Color.yellow;
            }


            Vector3 distance = to - from;
            float distanceMagnitude = distance.magnitude;
            // Cross with transform.up. The axis becomes zero when the strike runs along up.
            Vector3 axis = Vector3.Cross(distance, transform.up).normalized;
            Vector3 directionNormalized = distance.normalized;
            Vector3 divider = (from + to) / 2;
            // A three-line zigzag preview whose bend scales with NormalOffsetAmountFactor.
            Vector3 dividor1 = divider + (axis + directionNormalized) * distanceMagnitude * NormalOffsetAmountFactor * 0.5f;
            Vector3 dividor2 = divider - (axis + directionNormalized) * distanceMagnitude * NormalOffsetAmountFactor * 0.5f;

            Gizmos.DrawLine(from, dividor1);
            Gizmos.DrawLine(dividor1, dividor2);
            Gizmos.DrawLine(dividor2, to);

            // Arrowhead legs start one tenth of the way back along the final leg and spread by
            // 3.3% of the length.
            Vector3 arrowsTarget = to + (dividor2 - to) / 10;
            Gizmos.DrawLine(to, arrowsTarget + axis * distanceMagnitude * 0.033f);
            Gizmos.DrawLine(to, arrowsTarget - axis * distanceMagnitude * 0.033f);
        }
        #endregion "magic"
    }

}

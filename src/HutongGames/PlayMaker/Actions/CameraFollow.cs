/*
 * Moves a camera each frame toward a point set off from a target object and turns it toward a
 * second point near that target, both clamped to fixed ranges. OnEnter resolves the camera and
 * target objects and copies most inspector values into private fields once. computePositions then
 * reads the target's live position into wantedPosition, lookAtPosition and wantedRotation, and
 * OnUpdate eases the camera's transform toward them. OnEnter must run before OnUpdate, since the
 * cached camera and target are null until then.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Transform)]
	[Tooltip("make a camera follow a gameObject")]
	public class CameraFollow : FsmStateAction
	{
		[RequiredField]
		[Tooltip("camera")]
		public FsmOwnerDefault cameraThatFollows;
		
		[RequiredField]
		[Tooltip("select target to follow")]
		public FsmOwnerDefault targetToFollow;

		[RequiredField]
		[Tooltip("follow on axys")]
		public FsmVector3 allowedAxys;

        public FsmFloat distance = 3.0f;

        public FsmFloat height = 3.0f;

        public FsmFloat damping = 5.0f;

        public FsmFloat rotationDamping = 10.0f;

        public FsmFloat lookAtVerticalOffset = 1.0f;

        public FsmFloat minPositionY = -1.4f;

        public FsmFloat maxPositionY = 0.83f;

        public FsmFloat minPositionZ = -6.5f;

        public FsmFloat maxPositionZ = 0.0f;

        public FsmFloat minLookPositionY = -1.6f;

        public FsmFloat maxLookPositionY = 0.9f;

        public FsmFloat minLookPositionZ = -6.5f;

        public FsmFloat maxLookPositionZ = 0.0f;

        /// <summary>
        /// Goal values that computePositions rewrites in every frame OnUpdate runs, and that
        /// OnUpdate reads straight after; nothing in them carries over between frames.
        /// </summary>
        private Vector3 wantedPosition;
        private Camera _camera;
        private GameObject _target;
        private float _lookAtVerticalOffset;
        private float _minPositionY;
        private float _maxPositionY;
        private float _minPositionZ;
        private float _maxPositionZ;

        private float _minTargetPositionY;
        private float _maxTargetPositionY;
        private float _minTargetPositionZ;
        private float _maxTargetPositionZ;

        private float _distance;
        private float _height;
        private float _damping;
        private float _rotationDamping;

        private Vector3 lookAtPosition;
        private Quaternion wantedRotation;

        public FsmBool needUpdate = false;
        private bool _needUpdate = true;
        private GameObject cam;

		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{

            cam = Fsm.GetOwnerDefaultTarget(cameraThatFollows);

            _camera  = cam.GetComponent<Camera>();
            _target = Fsm.GetOwnerDefaultTarget(targetToFollow);
            
            // These values are copied once here, so later changes to the FSM variables are not
            // seen while the state stays active; only the z offset in computePositions reads
            // distance.Value directly.
            _lookAtVerticalOffset = lookAtVerticalOffset.Value;
            _minPositionY = minPositionY.Value;
            _maxPositionY = maxPositionY.Value;
            _minPositionZ = minPositionZ.Value;
            _maxPositionZ = maxPositionZ.Value;

            _minTargetPositionY = minLookPositionY.Value;
            _maxTargetPositionY = maxLookPositionY.Value;
            _minTargetPositionZ = minLookPositionZ.Value;
            _maxTargetPositionZ = maxLookPositionZ.Value;

            _distance = distance.Value;
            _height = height.Value;
            _damping =  damping.Value;
            _rotationDamping = rotationDamping.Value;
		}

        private void computePositions(){
             // Each clamp is Min(Max(v, lo), hi). With a target x of 2 and the defaults -1.4 and
             // 0.83 for minPositionY and maxPositionY, Max gives 2 and Min gives 0.83. Height is
             // added to y without a clamp.
             wantedPosition = new Vector3(
                                        Mathf.Min(Mathf.Max(_target.transform.position.x, _minPositionY),_maxPositionY),
                                        _target.transform.position.y + _height,
                                        Mathf.Min(Mathf.Max(_target.transform.position.z+distance.Value ,_minPositionZ),_maxPositionZ));
            

            lookAtPosition = new Vector3(
                                        Mathf.Min(Mathf.Max(_target.transform.position.x, _minTargetPositionY),_maxTargetPositionY),
                                        _target.transform.position.y + _lookAtVerticalOffset,
                                        Mathf.Min(Mathf.Max(_target.transform.position.z ,_minTargetPositionZ),_maxTargetPositionZ));
            
            // The rotation is aimed from where the camera stands before this frame's Lerp moves
            // it.
            wantedRotation = Quaternion.LookRotation(lookAtPosition - _camera.transform.position);
        }

		public override void OnUpdate()
		{

            // The camera stays still while needUpdate is false, which is its initial value.
            if(needUpdate.Value){
           
                computePositions();

                // Lerp clamps its factor to 0..1. At 60 frames per second deltaTime is about
                // 0.0167, so a damping of 5 gives about 0.083, and the camera covers roughly 8% of
                // the remaining gap each frame, nearing the goal without jumping to it.
                _camera.transform.position = Vector3.Lerp (_camera.transform.position, wantedPosition, Time.deltaTime * _damping);
                _camera.transform.rotation = Quaternion.Slerp (_camera.transform.rotation, wantedRotation, Time.deltaTime * _rotationDamping);
            }
        }

        public void TweenCamera(){

        }
	}
}

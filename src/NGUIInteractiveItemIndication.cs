/*
 * Places an NGUI indicator over a world point and sets its alpha by whether that point is on
 * screen, within the main camera's field of view and unblocked, and, for items, by how far the
 * current avatar is. The Show methods compute a target alpha, and setVisibility and remove decide
 * whether the parent item counts as visible. Both mark the state invalidated, and Update then
 * applies it once to the sprites, the button and the collider. Start must run first to cache
 * components, masks and the singletons.
 */
using UnityEngine;

public class NGUIInteractiveItemIndication : MonoBehaviour { 
    public Vector3 ItemPosition;
    public Camera uiCamera;
    public float indicationRadius = 3.5f;

    Transform mTrans;
	UIWidget mWidget;
	UIButton mButton;
	BoxCollider mCollider;
    InventoryManager inventory;
    
    private float indicationRadiusFallof = 0.1f;

    public AnimationCurve Curve;

    public GameObject item;
    public UILabel label; 
    public string chatMapperName;
    public UISprite[] sprites;

    public Collider collider;
    public LayerMask visibilityMask;
    public LayerMask visibilityMaskAlt;

    public NavMeshPortal portal;
    public PickObject pickobject;
    public DropZone zone;
    public bool removed = false;
    AudioManager audioManager;

    public float angleOfView;

    private float currentAlpha;

    private bool _parentItemVisible;
    private bool _invalidated = true;

    void Start() {
       
       audioManager = AudioManager.GetInstance();


       mTrans = transform;
       mWidget = GetComponentInChildren<UIWidget>();
       mButton = GetComponent<UIButton>();
       mCollider = GetComponent<BoxCollider>();
       // The masks are rebuilt from layer names at start, so inspector values are overwritten. The
       // alternate mask leaves out Obstacles, so obstacles do not block its ray.
       visibilityMask = (1<< LayerMask.NameToLayer("Player"))|(1<< LayerMask.NameToLayer("Obstacles")|(1<< LayerMask.NameToLayer("GUI")));
       visibilityMaskAlt = (1<< LayerMask.NameToLayer("Player"))|(1<< LayerMask.NameToLayer("GUI"));

		if (uiCamera == null) {
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}

        inventory = InventoryManager.GetInstance();
    }

    void OnPress( bool isDown ){

    }

    public static float ExpoEaseOut( float t, float b, float c, float d ) {
        // t is elapsed time, b the start, c the change and d the duration. t = 0 gives b, but the
        // formula alone at t = d gives b + c·(1 − 1/1024), so that case returns b + c exactly.
        return (t == d) ? b + c : c * (-Mathf.Pow( 2, -10 * t / d ) + 1) + b;
    }

    float lerpOnCurve(float start,float end,float value)
	{
		// Mathf.Lerp clamps its factor to 0..1, so with 0 and 1 as bounds this returns the curve's
		// value limited to that range.
		return Mathf.Lerp(start,end,Curve.Evaluate(value));
	}

    public void remove() {		
		removed = true;
        item = null;
        setVisibility(false);
	}

    /// <summary>
    /// Portals skip distance fading and cast rays against the mask without obstacles. Items fade
    /// with distance and need a clear line of sight, while drop zones need a clear line of sight
    /// but do not fade.
    /// </summary>
    public void ShowPortal( NavMeshPortal portal, Vector3 atPosition ){
        if(Camera.main != null && uiCamera != null && inventory.currentAvatar){
            computeVisibility(atPosition,portal.showIndication,false,false);
        }
    }

    public void ShowItem( PickObject item, Vector3 atPosition ) {

        if(Camera.main != null && uiCamera != null && inventory.currentAvatar){
            computeVisibility(atPosition,item.showIndication,true,true);
        }
    }

    public void ShowDropZone( DropZone zone, Vector3 atPosition ) {
        if(Camera.main != null && uiCamera != null && inventory.currentAvatar){
            computeVisibility(atPosition,zone.showIndication,false,true);
        }
    }

    void computeVisibility(Vector3 atPosition, bool showIndication, bool fadeFromDistance, bool requireLineOfSight){

        // Alpha starts at zero, so any check that fails below leaves the indicator transparent
        // rather than at its previous value.
        currentAlpha = 0.0f;

        if (showIndication && !removed) {

            Vector3 itemScreenPosition = Camera.main.WorldToScreenPoint(atPosition);

            if (itemScreenPosition.x < Screen.width && itemScreenPosition.x > 0 && itemScreenPosition.y < Screen.height && itemScreenPosition.y > 0) {
                
                // Dividing by the screen size turns pixels into the 0..1 viewport range that
                // ViewportToWorldPoint expects; z keeps the screen point's depth.
                itemScreenPosition.x = Mathf.Clamp01(itemScreenPosition.x/Screen.width);
                itemScreenPosition.y = Mathf.Clamp01(itemScreenPosition.y/Screen.height);

                mTrans.position = uiCamera.ViewportToWorldPoint(itemScreenPosition);
                if (uiCamera.isOrthoGraphic) {
                    Vector3 localPos = mTrans.localPosition;
                    localPos.x = Mathf.Round(localPos.x);
                    localPos.y = Mathf.Round(localPos.y);
                    mTrans.localPosition = localPos;
                }

                Vector3 relativeItemPosition = atPosition - Camera.main.transform.position;
                angleOfView = Vector3.Angle(Camera.main.transform.forward,relativeItemPosition);
                // Vector3.Angle returns the full angle from the forward axis, from 0 to 180, and
                // that is compared against the camera's fieldOfView value.
                bool inFieldOfViews = (Mathf.Abs(angleOfView) < Camera.main.fieldOfView);

                if(inFieldOfViews){
                    
                    RaycastHit hit;

                    Vector3 toCamera = Camera.main.transform.position - atPosition;

                    bool hitted;

                    if(requireLineOfSight)
                        hitted = Physics.Raycast( atPosition, toCamera, out hit, Mathf.Infinity, visibilityMask.value);
                    else
                        hitted = Physics.Raycast( atPosition, toCamera, out hit, Mathf.Infinity, visibilityMaskAlt.value);

                    // The ray runs from the point toward the camera. A first hit tagged MainCamera
                    // counts as visible, any other hit hides the indicator, and no hit at all
                    // leaves it visible.
                    if( hitted ) {
                        if(hit.collider.tag == "MainCamera"){
                            inFieldOfViews = true;
                            Debug.DrawLine ( atPosition, hit.point, Color.green );
                        }
                        else{
                            inFieldOfViews = false;
                            Debug.DrawLine ( atPosition, hit.point, Color.red );
                        }
                    }
                }

                if(inFieldOfViews && fadeFromDistance){
                    float distance = Vector3.Distance(inventory.currentAvatar.transform.position, atPosition);  
                    // With the default radius of 3.5, an avatar 1.75 away gives 0.5, so alpha is 1
                    // minus the curve's value at 0.5.
                    currentAlpha = 1.0f - lerpOnCurve(0,1,distance/indicationRadius);
                }
                else if (inFieldOfViews){
                    currentAlpha = 1.0f;         
                }
            }
        }

        // This is set even when nothing is visible, so that Update pushes the zero alpha to the
        // sprites.
        _invalidated = true;        
    }

    public void setVisibility(bool visible){
        _parentItemVisible = visible;
        _invalidated = true;
    }

    private void OnClick() { 
        item.BroadcastMessage("OnClick");
        audioManager.playGUISound(audioManager.onIndicationClic);
    }

    void Update(){
        if(_invalidated){
            foreach(UISprite sprite in sprites){
                // A hidden parent forces zero alpha whatever value was last computed.
                if( _parentItemVisible ){
                    sprite.alpha = currentAlpha;
                }
                else sprite.alpha = 0.0f;
            }

            mButton.enabled = _parentItemVisible;
            mCollider.enabled = _parentItemVisible;

            _invalidated = false;
        }
    }
}

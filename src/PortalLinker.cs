/*
 * On start, looks up the portals at both ends of this object's OffMeshLink and holds them in
 * locals only.
 */
using UnityEngine;

public class PortalLinker : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
		OffMeshLink offMeshLink = this.GetComponent<OffMeshLink>();
		
		NavMeshPortal startPortal = offMeshLink.startTransform.GetComponent<NavMeshPortal>();
		NavMeshPortal endPortal = offMeshLink.endTransform.GetComponent<NavMeshPortal>();
	}
}

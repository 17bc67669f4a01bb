/*
 * Floats a rigidbody on colliders tagged Water. Each physics step casts a ray upward from an
 * offset point; a water hit within maxDownDistance pushes the body up with a force scaled by
 * 1/fixedDeltaTime. Entering a water trigger spawns a splash that is destroyed after one second.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]

public class ObjectByoacity : MonoBehaviour {
	public float maxDownDistance = 0.8f;
	public float upOffset;
	public float upForce = 5;
	public float result;
	public float dist;
	public GameObject splashPrefab;
	public float splashOffset = -0.35f;
	public bool inWater;
	
	void Start () {
	
	}
	void FixedUpdate() {

		RaycastHit[] hits = Physics.RaycastAll(new Ray(transform.position + Vector3.up * upOffset, Vector3.up));
		Debug.DrawRay (transform.position + Vector3.up * upOffset, Vector3.up);
		inWater = false;
		foreach (RaycastHit hit in hits) {
			dist = Vector3.Distance( transform.position + (Vector3.up * upOffset), hit.point);
			if(hit.collider.tag=="Water" && dist <= maxDownDistance) {
				inWater = true;
				if(dist >= 0.1f) {
					rigidbody.AddForce(Vector3.up * upForce / Time.fixedDeltaTime);
				}else {
					// Within 0.1 units the push fades out: with upForce 5, dist 0.05 gives Lerp(5,
					// 0, 0.5) = 2.5.
					result = Mathf.Lerp (upForce,0,1 - (dist/0.1f));
					rigidbody.AddForce(Vector3.up * result / Time.fixedDeltaTime);
				}

			} 

      
        }
		
    }
	void OnTriggerEnter(Collider other) {
		if (other.collider.tag =="Water") {
			Destroy(Instantiate(splashPrefab,transform.position - Vector3.up * splashOffset, splashPrefab.transform.rotation),1);
		}
	}
}

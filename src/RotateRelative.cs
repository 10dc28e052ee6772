using UnityEngine;

public class RotateRelative : MonoBehaviour {

	public float speed = 1f;
	public float amp = 180f;
	public AnimationCurve rotMotion;
	
	public bool lockToPosition = true;
	public Vector3 rotAxis = Vector3.forward;
	
	private Vector3 startRot;
	 
	// Use this for initialization
	void Start () {
		startRot = gameObject.transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// Normalized Time
		
		
		float t;
		// Locked mode ties the phase to world Z, so moving 100 units toward negative Z advances t
		// by 1.
		if(lockToPosition) t = -gameObject.transform.position.z * .01f;
		else t = Time.time;
		 
		
		// Wraps t into [0,1) so the curve loops; for example, 2.3 becomes 0.3.
		t = Mathf.Repeat(t * speed,1);
		
		// Eval animation
		float rot = rotMotion.Evaluate(t);
		
		// Calculat end rotation
		Vector3 endRot = startRot + rot * amp * rotAxis;
		
		// -Set rotation 
		gameObject.transform.localEulerAngles = endRot;
		
	}
}

using UnityEngine;

public class ScoresTextScript : MonoBehaviour {

	public float Speed;
	public float Lifetime;

	private float currentLifetime;

	// Use this for initialization
	void Start () {
		currentLifetime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(currentLifetime > Lifetime)
		{
			Destroy (this);
			Destroy (gameObject);
		}
		else
		{			
			currentLifetime += Time.deltaTime;
			transform.position += new Vector3(0,Speed * Time.deltaTime,0);
		}
	}
}

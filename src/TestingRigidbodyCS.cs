using UnityEngine;


public class TestingRigidbodyCS : MonoBehaviour {
    GameObject ball1;

	//Attempting some rollin movement using: https://dentedpixel.com/LeanTweenDocumentation/classes/LeanTween.html
	void Start()
	{
		//Finding Ball1, rotating it about the forward axis and moving it back and forth on repeat
		ball1 = GameObject.Find("Sphere1");
        LeanTween.rotateAround(ball1, Vector3.forward, -90f, 1f);
        // The 1 s delay lets the rotation finish first; -1 repeats forever.
        LeanTween.move(ball1, new Vector3(2f, 0f, 7f), 1f).setDelay(1f).setRepeat(-1);
	}

	// Update is called once per frame
	void Update () {
		
	}
}

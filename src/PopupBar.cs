using UnityEngine;
using System.Collections;

public class PopupBar : MonoBehaviour {
	
	//Settings
		private const float showTime = 0.25f;
	
	//Locals
		public Transform showPosition;
		public TextMesh textMesh;
		Vector3 hiddenPosition;
	
		bool moving;
		bool isHidden = true;
	
	// Use this for initialization
	void Start () {
		// The bar's scene placement at Start is the hidden position that Hide returns to.
		hiddenPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Show(string text) {
		textMesh.text = text;
		// The text is assigned before this check, so an empty string both clears the mesh and
		// hides the bar.
		if(text.Length < 1) {
			Hide();
			return;
		}
		if(isHidden) {
			StartCoroutine(DoMove(transform.position, showPosition.position));
			isHidden = false;
		}
	}
	
	public void Hide() {
		
		if(!isHidden) {
			StartCoroutine(DoMove(transform.position, hiddenPosition));
			isHidden = true;
		}
	}
	
	IEnumerator DoMove(Vector3 start, Vector3 end) {
		float t = 0;
		// Waits while another move runs, so that two moves never write the position at once, then
		// starts from where that move left the bar.
		while(moving) {
			yield return new WaitForFixedUpdate();
		}
		start = transform.position;
		
		
		moving = true;
		while(transform.position != end) {
			transform.position = Vector3.Lerp(start, end, Lerps.Berp(0,1, t / showTime));
			t += Time.deltaTime;
			yield return new WaitForSeconds(0.01f);
		}
		
		moving = false;
	}
}

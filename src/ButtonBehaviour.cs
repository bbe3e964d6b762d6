using UnityEngine;

public class ButtonBehaviour : MonoBehaviour {

	public BoxCollider2D box_collider2D;	
	private SpriteRenderer spriteRenderer;
	public Sprite buttonDownSprite;

	// Use this for initialization
	void Start () 
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Only the first contact is checked, and its normal must lie within about 18 degrees of
		// straight down (acos 0.95 ≈ 18°).
		if(col.contacts[0].normal.y<=-0.95f)
		{
			if(col.gameObject.name == "Ice" || col.gameObject.name =="Ice(Clone)")
			{	
				GameObject buttonTarget = GameObject.Find("buttonTarget");
				ButtonTarget buttonTargetS = (ButtonTarget)buttonTarget.GetComponent(typeof(ButtonTarget));

				buttonTargetS.DoDaThing();
				spriteRenderer.sprite = buttonDownSprite;

				//changing the collider and position on the y-axis to fit the new shape of the button.
				box_collider2D.size = new Vector2(box_collider2D.size.x, .35f);
				// The Vector3 converts implicitly to Vector2, so its third component is dropped.
				box_collider2D.offset = new Vector3(box_collider2D.offset.x, -.15f, box_collider2D.offset.y);


			}

		}
	}
}

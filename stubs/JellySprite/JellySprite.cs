// Stand-in for the Jelly Sprites asset (not rebuilt), with the members of the game's modified
// copy that the scripts call. The real asset draws a soft body held together by many physics
// points; here the body is a central point, a child "<name> Central Ref Point", and four outer
// points "<name> Ref Point <n>" around it at the body's radius, each with a Rigidbody2D and a
// CircleCollider2D, tagged and layered as its owner. There is no physics: the outer points are kept
// at their offsets from the central body, and the sprite's object follows that body (a Rigidbody2D
// of its own takes the body's velocity) every frame. Every point hands its contacts on to the
// sprite's object under their own names, and collisions also as OnJellyCollision*2D. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class JellySprite : MonoBehaviour
{
	public class ReferencePoint
	{
		public Rigidbody2D Body2D { get; private set; }
		public CircleCollider2D Collider2D { get; private set; }
		public GameObject GameObject { get; private set; }
		public Transform transform { get { return GameObject.transform; } }
		/// <summary>A point with no body of its own; the central point has one.</summary>
		public bool IsDummy { get { return Body2D == null; } }

		public ReferencePoint(GameObject gameObject)
		{
			GameObject = gameObject;
			Body2D = gameObject.GetComponent<Rigidbody2D>();
			Collider2D = gameObject.GetComponent<CircleCollider2D>();
		}

		public void SetKinematic(bool kinematic)
		{
			if (Body2D)
				Body2D.isKinematic = kinematic;
		}
	}

	/// <summary>What the owner receives, in OnJellyCollision*2D, when a point of the body touches something.</summary>
	public class JellyCollision2D
	{
		public Collision2D Collision2D;
	}

	/// <summary>Sits on a point's object and passes its contacts on to the jelly's object.</summary>
	public class ContactRelay : MonoBehaviour
	{
		public JellySprite Jelly;

		void OnCollisionEnter2D(Collision2D collision) { Collided("CollisionEnter2D", collision); }
		void OnCollisionStay2D(Collision2D collision) { Collided("CollisionStay2D", collision); }
		void OnCollisionExit2D(Collision2D collision) { Collided("CollisionExit2D", collision); }
		void OnTriggerEnter2D(Collider2D other) { Relay("OnTriggerEnter2D", other); }
		void OnTriggerStay2D(Collider2D other) { Relay("OnTriggerStay2D", other); }
		void OnTriggerExit2D(Collider2D other) { Relay("OnTriggerExit2D", other); }

		void Collided(string contact, Collision2D collision)
		{
			Relay("On" + contact, collision);
			Relay("OnJelly" + contact, new JellyCollision2D { Collision2D = collision });
		}

		void Relay(string message, object value)
		{
			if (Jelly)
				Jelly.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	const int OuterPoints = 4;
	// Whalter's ground rays are spaced at half the body's radius.
	const float BodyRadius = 0.25f;
	const float OuterPointRadius = 0.1f;

	public bool m_FlipX;
	public float Friction = 0.5f;
	public float Drag;
	public float m_GravityScale = 1f;

	public ReferencePoint CentralPoint { get; private set; }
	public List<ReferencePoint> ReferencePoints { get; private set; }

	protected void Awake()
	{
		CentralPoint = AddPoint(name + " Central Ref Point", BodyRadius);
		ReferencePoints = new List<ReferencePoint> { CentralPoint };
		for (int n = 1; n <= OuterPoints; n++)
			ReferencePoints.Add(AddPoint(name + " Ref Point " + n, OuterPointRadius));
		PlacePoints(transform.position);
		InitMass();
	}

	ReferencePoint AddPoint(string pointName, float radius)
	{
		GameObject point = new GameObject(pointName);
		point.tag = gameObject.tag;
		point.layer = gameObject.layer;
		point.transform.parent = transform;
		point.AddComponent<Rigidbody2D>();
		point.AddComponent<CircleCollider2D>().radius = radius;
		point.AddComponent<ContactRelay>().Jelly = this;
		return new ReferencePoint(point);
	}

	/// <summary>The central point at position, the outer points evenly around it at the body's radius.</summary>
	void PlacePoints(Vector3 position)
	{
		CentralPoint.transform.position = position;
		for (int i = 1; i < ReferencePoints.Count; i++) {
			float angle = 2f * Mathf.PI * (i - 1) / OuterPoints;
			ReferencePoints[i].transform.position = position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * BodyRadius;
		}
	}

	/// <summary>The sprite is drawn where its body is.</summary>
	protected void LateUpdate()
	{
		Vector3 position = CentralPoint.transform.position;
		transform.position = position;
		// The points may still be children: moving the sprite moved them too.
		PlacePoints(position);
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if (body)
			body.velocity = CentralPoint.Body2D.velocity;
	}

	/// <summary>Applies the drag setting to the body.</summary>
	public void InitMass()
	{
		CentralPoint.Body2D.drag = Drag;
	}

	public void SetPosition(Vector3 position)
	{
		SetPosition(position, false);
	}

	public void SetPosition(Vector3 position, bool resetVelocity)
	{
		transform.position = position;
		PlacePoints(position);
		if (resetVelocity)
		{
			CentralPoint.Body2D.velocity = Vector2.zero;
			CentralPoint.Body2D.angularVelocity = 0;
		}
	}

	public void SetVelocity(Vector2 velocity)
	{
		CentralPoint.Body2D.velocity = velocity;
	}

	public void AddForce(Vector2 force)
	{
		CentralPoint.Body2D.AddForce(force);
	}

	/// <summary>
	/// The flag chooses how the real asset spreads the push over its many points; here only the
	/// central body moves (the outer points keep their places around it), so the push goes to that
	/// body either way.
	/// </summary>
	public void AddForce(Vector2 force, bool centralPointOnly)
	{
		CentralPoint.Body2D.AddForce(force);
	}

	/// <summary>Every point; as in AddForce, the flag makes no difference here.</summary>
	public void SetKinematic(bool kinematic, bool centralPointOnly)
	{
		foreach (ReferencePoint point in ReferencePoints)
			point.SetKinematic(kinematic);
	}

	public void SetFlipHorizontal(bool flip)
	{
		m_FlipX = flip;
	}

	/// <summary>Changes only the look of the body, and nothing is drawn here.</summary>
	public void ActivatePowerUp(bool activate)
	{
	}

	/// <summary>Changes only the look of the body, and nothing is drawn here.</summary>
	public void ActivateShadow(bool activate)
	{
	}
}

/// <summary>The jelly sprite drawn with a Unity sprite.</summary>
public class UnityJellySprite : JellySprite
{
}

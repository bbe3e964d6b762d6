// Stand-in for the Jelly Sprites asset (not rebuilt), with the members of the game's modified
// copy that the scripts call. The real asset draws a soft body held together by many physics
// points; here the body is its central point alone: a child "<name> Central Ref Point" with a
// Rigidbody2D and a CircleCollider2D, tagged and layered as its owner. The sprite's object
// follows that body every frame, and the body's collisions reach the owner as
// OnJellyCollision*2D messages. Nothing is drawn.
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

		void OnCollisionEnter2D(Collision2D collision) { Relay("OnJellyCollisionEnter2D", collision); }
		void OnCollisionStay2D(Collision2D collision) { Relay("OnJellyCollisionStay2D", collision); }
		void OnCollisionExit2D(Collision2D collision) { Relay("OnJellyCollisionExit2D", collision); }

		void Relay(string message, Collision2D collision)
		{
			if (Jelly)
				Jelly.SendMessage(message, new JellyCollision2D { Collision2D = collision }, SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool m_FlipX;
	public float Friction = 0.5f;
	public float Drag;
	public float m_GravityScale = 1f;

	public ReferencePoint CentralPoint { get; private set; }
	public List<ReferencePoint> ReferencePoints { get; private set; }

	protected void Awake()
	{
		GameObject point = new GameObject(name + " Central Ref Point");
		point.tag = gameObject.tag;
		point.layer = gameObject.layer;
		point.transform.parent = transform;
		point.transform.localPosition = Vector3.zero;
		point.AddComponent<Rigidbody2D>();
		// Whalter's ground rays are spaced at half this radius.
		point.AddComponent<CircleCollider2D>().radius = 0.25f;
		CentralPoint = new ReferencePoint(point);
		ReferencePoints = new List<ReferencePoint> { CentralPoint };
		ContactRelay relay = point.AddComponent<ContactRelay>();
		relay.Jelly = this;
		InitMass();
	}

	/// <summary>The sprite is drawn where its body is.</summary>
	protected void LateUpdate()
	{
		Vector3 position = CentralPoint.transform.position;
		transform.position = position;
		// The point may still be a child: moving the sprite moved it too.
		CentralPoint.transform.position = position;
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
		CentralPoint.transform.position = position;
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
	/// The flag chooses how the real asset spreads the push over its many points; with the central
	/// point alone, the push goes to that body either way.
	/// </summary>
	public void AddForce(Vector2 force, bool centralPointOnly)
	{
		CentralPoint.Body2D.AddForce(force);
	}

	/// <summary>Same as AddForce: with the central point alone, the flag makes no difference.</summary>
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

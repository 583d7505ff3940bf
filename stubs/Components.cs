// Stand-in for the Unity engine: not Unity, only the components and UI controls that the game's
// scripts call. Physics is plain: forces over mass change velocity, joined bodies move as one, and
// nothing collides. Audio plays nothing; it keeps what it was asked to play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1;
		private Vector2 force;

		public void AddForce(Vector2 newForce)
		{
			force = force + newForce;
		}

		// Bodies joined by an enabled DistanceJoint2D share one velocity, from the momentum and
		// forces of them all.
		internal static void Step(List<Rigidbody2D> bodies, List<DistanceJoint2D> joints, float step)
		{
			Dictionary<Rigidbody2D, Rigidbody2D> group = new Dictionary<Rigidbody2D, Rigidbody2D>();
			foreach (Rigidbody2D body in bodies)
				group[body] = body;
			foreach (DistanceJoint2D joint in joints)
			{
				Rigidbody2D body = joint.GetComponent<Rigidbody2D>();
				if (body != null && joint.connectedBody != null && group.ContainsKey(body) && group.ContainsKey(joint.connectedBody))
					group[Root(group, body)] = Root(group, joint.connectedBody);
			}
			Dictionary<Rigidbody2D, (Vector2 momentum, float mass)> sums = new Dictionary<Rigidbody2D, (Vector2, float)>();
			foreach (Rigidbody2D body in bodies)
			{
				Rigidbody2D root = Root(group, body);
				sums.TryGetValue(root, out var sum);
				sums[root] = (sum.momentum + body.mass * body.velocity + step * body.force, sum.mass + body.mass);
			}
			foreach (Rigidbody2D body in bodies)
			{
				var sum = sums[Root(group, body)];
				body.velocity = sum.momentum / sum.mass;
				body.force = new Vector2();
				body.transform.position = body.transform.position + step * (Vector3)body.velocity;
			}
		}

		static Rigidbody2D Root(Dictionary<Rigidbody2D, Rigidbody2D> group, Rigidbody2D body)
		{
			while (group[body] != body)
				body = group[body];
			return body;
		}
	}

	public class DistanceJoint2D : Behaviour
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public Rigidbody2D connectedBody;
	}

	public class EdgeCollider2D : Behaviour { }

	public class BoxCollider2D : Behaviour { }

	public class Sprite : Object { }

	public class SpriteRenderer : Component
	{
		public Color color = new Color(1, 1, 1);
		public Sprite sprite;
	}

	public class AudioClip : Object { }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool isPlaying;
		public float playDelay;
		// What PlayOneShot was asked to play, for a player or test to see.
		public List<AudioClip> oneShots = new List<AudioClip>();

		public void PlayDelayed(float delay)
		{
			isPlaying = true;
			playDelay = delay;
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
		{
			oneShots.Add(oneShot);
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider
	{
		public float value;
	}

	public class Image
	{
		public Color color;
	}

	public class Toggle
	{
		public bool isOn;
	}
}

namespace TMPro
{
	public class TMP_Text
	{
		public string text = "";
	}
}

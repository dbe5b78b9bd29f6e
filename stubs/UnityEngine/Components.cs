// Stand-in for the Unity engine: animator, 2D physics and UI text.
using System.Collections.Generic;

namespace UnityEngine {
	public class Animator : Behaviour {
		internal Dictionary<string, object> values = new();
		public string state = "idle";

		public void SetInteger(string name, int value) => values[name] = value;
		public void SetFloat(string name, float value) => values[name] = value;
		public void SetTrigger(string name) => values[name] = true;

		public int GetInteger(string name) => (int)values.GetValueOrDefault(name, 0);

		/// <summary>
		/// The state changes only when the state field is set, unlike Unity, where the controller
		/// moves it.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = state };
	}

	public struct AnimatorStateInfo {
		internal string name;

		public bool IsName(string name) => this.name == name;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;
		internal HashSet<Collider2D> touching = new();

		public void AddForce(Vector2 force) => velocity = velocity + force * Time.deltaTime;
		public void MovePosition(Vector2 position) => transform.position = position;
	}

	public class Collider2D : Behaviour {
		public Vector2 size;

		internal bool Overlaps(Collider2D o) {
			Vector3 a = transform.position, b = o.transform.position;
			return Mathf.Abs(a.x - b.x) * 2 < size.x + o.size.x && Mathf.Abs(a.y - b.y) * 2 < size.y + o.size.y;
		}
	}

	public class Collision2D {
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}
}

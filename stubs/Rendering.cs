// Stand-in for the Unity engine: renderers, meshes, audio and particles. Nothing is drawn and
// nothing is heard: renderers keep their materials' colours and audio sources report what they
// play. Particles are rays that tell the behaviours beside their system what they meet.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class Renderer : Component
	{
		public Material[] materials = { new Material() };

		public Material material { get { return materials[0]; } }
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();

		public int positionCount { get { return points.Count; } }

		public void SetPosition(int index, Vector3 position)
		{
			while (points.Count <= index) points.Add(Vector3.zero);
			points[index] = position;
		}
	}

	public class Mesh : Object
	{
		Vector3[] myVertices = new Vector3[0];
		Vector3[] myNormals = new Vector3[0];

		public int[] triangles = new int[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])myVertices.Clone(); }
			set { myVertices = (Vector3[])value.Clone(); }
		}

		public Vector3[] normals { get { return (Vector3[])myNormals.Clone(); } }

		// Each vertex's normal from the faces around it, weighted by their size.
		public void RecalculateNormals()
		{
			myNormals = new Vector3[myVertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				int a = triangles[i], b = triangles[i + 1], c = triangles[i + 2];
				Vector3 n = Vector3.Cross(myVertices[b] - myVertices[a], myVertices[c] - myVertices[a]);
				myNormals[a] += n;
				myNormals[b] += n;
				myNormals[c] += n;
			}
			for (int i = 0; i < myNormals.Length; i++) myNormals[i] = myNormals[i].normalized;
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name, myVertices = vertices, myNormals = normals, triangles = (int[])triangles.Clone() };
		}
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		bool playing;

		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public float spatialBlend;

		public bool isPlaying { get { return playing; } }

		bool CanPlay { get { return enabled && gameObject.activeInHierarchy; } }

		public void Play()
		{
			if (!CanPlay || clip == null) return;
			playing = true;
			EngineHost.Report("sound " + clip.name);
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (CanPlay && oneShot != null) EngineHost.Report("sound " + oneShot.name);
		}
	}

	public class ParticleSystem : Component
	{
		bool playing;
		float carry;

		public float emissionRate = 10;
		public float startSpeed = 5;
		public float startLifetime = 1;

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		// While it plays, the particles of the frame fly along the system's forward, as far as they
		// go in their lifetime, so one ray serves them all; the behaviours on this object hear what
		// each particle meets.
		internal static void StepAll()
		{
			foreach (ParticleSystem ps in EngineHost.Active<ParticleSystem>())
			{
				if (!ps.playing) continue;
				ps.carry += ps.emissionRate * Time.deltaTime;
				int count = (int)Math.Floor(ps.carry);
				ps.carry -= count;
				RaycastHit hit;
				if (count == 0 || !Physics.Raycast(new Ray(ps.transform.position, ps.transform.forward), out hit, ps.startSpeed * ps.startLifetime)) continue;
				for (int i = 0; i < count; i++)
					foreach (Component c in ps.gameObject.components.ToArray())
						EngineHost.Send(c, "OnParticleCollision", hit.collider.gameObject);
			}
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	// Stand-in for the Unity engine's bloom image effect: it keeps its intensity and draws nothing.
	public class BloomOptimized : UnityEngine.MonoBehaviour
	{
		public float intensity;
	}
}

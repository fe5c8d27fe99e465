/*
 * Static helpers shared across the game: chance rolls on a 0–9999 scale, NavMesh and ground
 * raycast queries, and time and number text built from localized format strings. It also covers
 * transform hierarchy walks, item grade, skill and inventory generation, numeric tokens, DES
 * encryption, and object-to-byte serialization. Several methods reuse static scratch objects: the
 * StringBuilder behind AppendString, one NavMeshPath, one candidate list, and one MemoryStream
 * with its BinaryFormatter. A result that refers to one of these is overwritten by the next call,
 * and calls from several threads would share the same buffers. The time formatters all read the
 * localized "TimeFormat" entry and split it on commas, indexing slots 0 to 3 as day, hour, minute
 * and second patterns.
 */
using Thinksquirrel.CShake;
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using System.Security.Cryptography;

using System.Runtime.Serialization.Formatters.Binary;           // For binary serialization
using System.Runtime.Serialization.Formatters;                  // For FormatterTypeStyle
using System.Runtime.Serialization;                             // For SerializationBinder
using System.IO;                                                // For MemoryStream, etc

using System.Globalization;

namespace Ire
{
	#region Data Struct
	#endregion

	/// <summary>
	/// Every member is static, so the cached fields below hold state for the whole process rather
	/// than per instance.
	/// </summary>
	public class Util
	{
		/// <summary>
		/// Result of GetDeviceType; None marks that the cached value has not been computed yet.
		/// </summary>
		public enum DeviceType
		{
			None,
			Mobile,
			Tablet,
		}


		#region Convert to String
		/// <summary>
		/// Filled on the first GetDeviceType call so the screen size is measured only once.
		/// </summary>
		static private DeviceType deviceType = DeviceType.None;
		/// <summary>
		/// Shared buffer for AppendString, which empties it after every call; anything appended to
		/// it from outside would appear at the front of the next AppendString result.
		/// </summary>
		public static StringBuilder sb = new StringBuilder();
		static private string tempStr = string.Empty;

		/// <summary>
		/// Reused by GetNavigationDistance and GetMovablePoints so path queries do not allocate;
		/// each query overwrites the previous path.
		/// </summary>
		private static NavMeshPath navPath = new NavMeshPath();
		/// <summary>
		/// GetMovablePoints returns this very list, so a list a caller holds is cleared and
		/// refilled by the next call.
		/// </summary>
		private static List<Vector3> listCandidates = new List<Vector3>();

		/// <summary>
		/// Scans the twenty joystick buttons in enum order and reports the first one pressed this
		/// frame, or an empty string when none is; only one name is returned even if several go
		/// down in the same frame.
		/// </summary>
		public static string GetJoystickKeyCode()
		{
			for (int i = (int)KeyCode.JoystickButton0; i <= (int)KeyCode.JoystickButton19; ++i)
			{
				KeyCode key = (KeyCode)i;
				if (Input.GetKeyDown(key))
				{
					return key.ToString();
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Probability is in hundredths of a percent, with 10000 meaning certain. Example: 2500
		/// passes when Random.Range(0, 10000) yields 0–2499, a 25% chance.
		/// </summary>
		public static bool CheckProbability(int probability)
		{
			if (probability <= 0)
			{
				return false;
			}
			// Values at either end return early, so no random number is drawn for them.
			if (probability >= 10000)
			{
				return true;
			}

			int value = UnityEngine.Random.Range(0, 10000);
			if (value < probability)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the walked length along a NavMesh path restricted to the Walkable area, or -1
		/// when no complete path exists. Callers must test for a negative result, not for zero.
		/// </summary>
		public static float GetNavigationDistance(Vector3 from, Vector3 to)
		{
			int areaMask = 1 << NavMesh.GetAreaFromName("Walkable");
			if (NavMesh.CalculatePath(from, to, areaMask, navPath))
			{
				float distance = GetNavPathDistance(navPath);
				if (distance >= 0f)
				{
					return distance;
				}
			}
			return -1f;
		}

		/// <summary>
		/// Sums the straight segments between consecutive corners. Example: corners (0,0,0),
		/// (3,0,0), (3,0,4) give 3 + 4 = 7. Partial or invalid paths, and paths with fewer than two
		/// corners, return -1.
		/// </summary>
		private static float GetNavPathDistance(NavMeshPath path)
		{
			if (path.status != NavMeshPathStatus.PathComplete)
			{
				return -1f;
			}
			if (path.corners.Length < 2)
			{
				return -1f;
			}

			Vector3 prev = path.corners[0];
			float distance = 0f;
			for (int i = 1; i < path.corners.Length; ++i)
			{
				Vector3 cur = path.corners[i];
				distance += Vector3.Distance(prev, cur);
				prev = cur;
			}
			return distance;
		}

		/// <summary>
		/// Snaps a point to the nearest Walkable NavMesh position within max_distance. If sampling
		/// fails the input comes back unchanged, so the result alone does not show whether a hit
		/// was found.
		/// </summary>
		public static Vector3 GetClosestPointOnNavMesh(Vector3 origin, float max_distance = 100f)
		{
			int areaMask = 1 << NavMesh.GetAreaFromName("Walkable");
			NavMeshHit hit;
			if (NavMesh.SamplePosition(origin, out hit, max_distance, areaMask))
			{
				return hit.position;
			}
			return origin;
		}

		/// <summary>
		/// Picks one random reachable point at the given distance, inside a fan of directions
		/// around forward. If the front fan yields nothing, the same fan is tried facing backward.
		/// Vector3.zero is the failure value, which is also returned when distance is zero or
		/// negative.
		/// </summary>
		public static Vector3 GetMovablePoint(Vector3 center, Vector3 forward, float max_angle, float offset, float distance)
		{
			if (distance > 0f)
			{
				// Both calls return the shared candidate list; the second call clears and refills
				// that same list object before it is tested again.
				List<Vector3> points = GetMovablePoints(center, forward, max_angle, offset, distance);
				if (points.Count <= 0)
				{
					points = GetMovablePoints(center, -forward, max_angle, offset, distance);
				}
				if (points.Count > 0)
				{
					int sel = UnityEngine.Random.Range(0, points.Count);
					return points[sel];
				}
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Samples count = floor(2 * max_angle / offset) + 1 directions from +max_angle down to
		/// -max_angle in steps of offset. Example: max_angle 60 and offset 30 give 5 directions at
		/// 60, 30, 0, -30 and -60 degrees around the world Y axis. Each sample is dropped onto the
		/// ground layer and kept when a Walkable path from center reaches it.
		/// </summary>
		private static List<Vector3> GetMovablePoints(Vector3 center, Vector3 forward, float max_angle, float offset, float distance)
		{
			int areaMask = 1 << NavMesh.GetAreaFromName("Walkable");
			int groundMask = 1 << LayerMask.NameToLayer("ground");
			listCandidates.Clear();
			if (distance > 0f)
			{
				int count = Mathf.FloorToInt(max_angle * 2f / offset) + 1;
				for (int i = 0; i < count; ++i)
				{
					float angle = max_angle - offset * i;
					Vector3 dir = Quaternion.Euler(0f, angle, 0f) * forward;
					Vector3 pos = center + dir * distance;
					// The ray starts 10 units above the sample and runs 20 units down, so ground
					// from 10 above to 10 below the sample height is found.
					pos.y += 10f;

					RaycastHit hit;
					if (Physics.Raycast(pos, -Vector3.up, out hit, 20f, groundMask))
					{
						Vector3 point = hit.point;
						float maxPathDistance = distance * 1.5f;
						// Path length rather than straight distance is compared against 1.5 times
						// distance. Points that need a long detour around obstacles are therefore
						// left out.
						if (NavMesh.CalculatePath(center, point, areaMask, navPath) && GetNavPathDistance(navPath) < maxPathDistance)
						{
							listCandidates.Add(point);
						}
					}
				}
			}
			return listCandidates;
		}

		/// <summary>
		/// Parses TimeSpan text such as "01:30:00" into 5400 seconds. Null, empty, unparsable or
		/// negative input gives -1.
		/// </summary>
		public static double ConvertTimeFormatToSec(string timeformat)
		{
			if (string.IsNullOrEmpty(timeformat))
			{
				return -1d;
			}

			TimeSpan time;
			if (TimeSpan.TryParse(timeformat, out time))
			{
				if (time.TotalSeconds < 0d)
				{
					return -1d;
				}
				return time.TotalSeconds;
			}
			return -1d;
		}

		/// <summary>
		/// Negative seconds clamp to zero, so the formatters below receive a zero span instead.
		/// </summary>
		public static TimeSpan ConvertSecToTimeSpan(double sec)
		{
			if (sec < 0d)
			{
				return TimeSpan.Zero;
			}
			return TimeSpan.FromSeconds(sec);
		}

		// 남은 시간을 정확하게 출력된는 형식
		public static string ConvertDetailCutTimeString(double sec)
		{
			TimeSpan time = Util.ConvertSecToTimeSpan(sec);
			return Util.ConvertDetailCutTimeString(time);
		}
		/// <summary>
		/// Shows only the largest nonzero unit. Example: 1 day 5 hours formats the day pattern with
		/// 1 and drops the hours. A span under one second falls through to the last branch and
		/// shows zero seconds.
		/// </summary>
		public static string ConvertDetailCutTimeString(TimeSpan time)
		{
			string timeFormat = Util.LocalizedContentsString("TimeFormat");
			string[] times = timeFormat.Split(',');

			string str = string.Empty;

			if (time.Days > 0)
			{
				str = Util.AppendString(string.Format(times[0], time.Days), str);
			}
			else if (time.Hours > 0)
			{
				str = Util.AppendString(string.Format(times[1], time.Hours), str);
			}
			else if (time.Minutes > 0)
			{
				str = Util.AppendString(string.Format(times[2], time.Minutes), str);
			}
			else if (time.Seconds > 0)
			{
				str = string.Format(times[3], time.Seconds);
			}
			else
			{
				str = string.Format(times[3], 0);
			}

			return str;
		}

		// 남은 시간을 정확하게 출력
		public static string ConvertDetailTimeString(double sec)
		{
			TimeSpan time = Util.ConvertSecToTimeSpan(sec);
			return Util.ConvertDetailTimeString(time);
		}


		/// <summary>
		/// Builds the breakdown from the smallest unit upward, putting each larger unit in front
		/// and skipping zero units. Example: 1 day 3 minutes 5 seconds gives day text + minute text
		/// + second text. No separator is added, so any spacing must come from the localized
		/// patterns.
		/// </summary>
		public static string ConvertDetailTimeString(TimeSpan time)
		{
			string timeFormat = Util.LocalizedContentsString("TimeFormat");
			string[] times = timeFormat.Split(',');

			string str = string.Empty;

			// A zero span returns the zero-seconds text, because every later branch would skip and
			// leave the result empty.
			if (time.TotalSeconds == 0)
			{
				return string.Format(times[3], time.Seconds);
			}
			if (time.Seconds > 0)
			{
				str = string.Format(times[3], time.Seconds);
			}
			if (time.Minutes > 0)
			{
				str = Util.AppendString(string.Format(times[2], time.Minutes), str);
			}
			if (time.Hours > 0)
			{
				str = Util.AppendString(string.Format(times[1], time.Hours), str);
			}
			if (time.Days > 0)
			{
				str = Util.AppendString(string.Format(times[0], time.Days), str);
			}

			return str;
		}

		// "시:분:초"만 출력
		public static string ConvertSimpleTimeString(double sec)
		{
			TimeSpan time = Util.ConvertSecToTimeSpan(sec);
			return Util.ConvertSimpleTimeString(time);
		}
		/// <summary>
		/// Formats mm:ss, or hh:mm:ss once the span has hours or days, with days folded into the
		/// hour count. Example: 1 day 2 hours 3 minutes 4 seconds gives "26:03:04". Each field has
		/// at least two digits, so 100 hours or more shows three.
		/// </summary>
		public static string ConvertSimpleTimeString(TimeSpan time)
		{
			string form = "{0:00}";

			string str = string.Format(form, time.Seconds);
			str = Util.AppendString(string.Format(form, time.Minutes), ':', str);
			if (time.Hours > 0 || time.Days > 0)
			{
				str = Util.AppendString(string.Format(form, time.Hours + (24 * time.Days)), ':', str);
			}
			return str;
		}

		// ~ 이후
		public static string ConvertTimesAfterString(TimeSpan time)
		{
			// Picks the largest of days, hours or minutes and wraps it in the localized TimesAfter
			// pattern. Spans under an hour use minutes, so anything under one minute shows zero
			// minutes.
			string timeFormat = Util.LocalizedContentsString("TimeFormat");
			string[] times = timeFormat.Split(',');

			string str = string.Empty;

			if (time.Days > 0)
			{
				str = string.Format(times[0], time.Days);
			}
			else if (time.Hours > 0)
			{
				str = string.Format(times[1], time.Hours);
			}
			else
			{
				str = string.Format(times[2], time.Minutes);
			}

			return string.Format(LocalizedContentsString("TimesAfter"), str);
		}

		// ~ 전에
		public static string ConvertTimesAgoString(TimeSpan time)
		{
			// Spans over seven whole days return the LongTimeAgo text with no number in it. Zero
			// or negative spans show zero minutes. Example: 2 days 5 hours puts the day pattern
			// formatted with 2 inside the TimesAgo pattern.
			string timeFormat = Util.LocalizedContentsString("TimeFormat");
			string[] times = timeFormat.Split(',');

			string str = string.Empty;

			if (time.TotalSeconds > 0)
			{
				if (time.Days > 7)
				{
					return LocalizedContentsString("LongTimeAgo");
				}
				else if (time.Days > 0)
				{
					str = string.Format(times[0], time.Days);
				}
				else if (time.Hours > 0)
				{
					str = string.Format(times[1], time.Hours);
				}
				else
				{
					str = string.Format(times[2], time.Minutes);
				}
			}
			else
			{
				str = string.Format(times[2], 0);
			}

			return string.Format(LocalizedContentsString("TimesAgo"), str);
		}

		/// <summary>
		/// N0 adds group separators and rounds to a whole number using the current culture, e.g.
		/// 1234567.8 becomes "1,234,568" in an en-US culture.
		/// </summary>
		public static string ConvertNumberForm(float number)
		{
			return string.Format("{0:N0}", number);
		}

		/// <summary>
		/// The comma placed right before K divides the value by one thousand. So 12345 shows as
		/// "12K" and 1500000 as "1,500K".
		/// </summary>
		public static string ConvertNumberKForm(float number)
		{
			return string.Format("{0:#,##0,K}", number);
		}

		/// <summary>
		/// P0 multiplies by 100 and rounds, so 0.256 shows as 26 with a percent sign; spacing
		/// before the sign follows the culture.
		/// </summary>
		public static string ConvertPercentForm(float number)
		{
			return string.Format("{0:P0}", number);
		}
		#endregion


		#region Marking
		/// <summary>
		/// Wraps a sprite name in the bracket markup the UI label parses, with a trailing space,
		/// e.g. "[sprite "icon"] ".
		/// </summary>
		public static string SpriteMarkup(string markup)
		{
			return AppendString("[sprite \"", markup, "\"] ");
		}

		/// <summary>
		/// Returns a format string, not finished text. For (255, 128, 0) it gives "[FF8000]{0}[-]",
		/// and the caller fills {0} with string.Format. Alpha is not used.
		/// </summary>
		public static string ColorMarkup(Color32 color)
		{
			return AppendString("[", string.Format("{0:X2}", color.r), string.Format("{0:X2}", color.g), string.Format("{0:X2}", color.b), "]{0}[-]");
		}
		#endregion

		/// <summary>
		/// 레벨 보정치
		/// </summary>
		/// <param name="level"></param>
		/// <returns>
		/// return 0.0f ~ -0.8f
		/// </returns>
		public static float GetPlayerLevelRevise(int level)
		{
			// grad = level - player level + 3, capped at 0 and floored at -16, then scaled to 5
			// percent steps. Example: level 10 against a level 20 player gives -7, then -35 / 100
			// = -0.35. Any level 19 or more below the player reaches the floor of -0.8.
			int grad = level - Player.Instance.Level + 3;
			if (grad > 0)
			{
				grad = 0;
			}
			else
			{
				if (grad < -16)
				{
					grad = -16;
				}
				grad *= 5;
			}
			return grad / 100.0f;
		}

		#region Destroy
		/// <summary>
		/// Unloads the normal map and cube map when present, then the shader and main texture, and
		/// clears the material's references before destroying it. The texture checks rely on
		/// Unity's object truthiness, so empty slots are skipped.
		/// </summary>
		public static void DestroyMaterial(Material material)
		{
			if (material.GetTexture("_BumpMap"))
			{
				Resources.UnloadAsset(material.GetTexture("_BumpMap"));
			}
			if (material.GetTexture("_Cube"))
			{
				Resources.UnloadAsset(material.GetTexture("_Cube"));
			}

			Resources.UnloadAsset(material.shader);
			material.shader = null;
			Resources.UnloadAsset(material.mainTexture);
			material.mainTexture = null;
			UnityEngine.GameObject.Destroy(material);
		}
		#endregion

		/// <summary>
		/// Builds three planes through pos. Two side planes are turned half the angle left and
		/// right of forward around the world Y axis, and the third faces along forward. Example:
		/// angle 90 puts the side planes at -45 and +45 degrees. The point order in each side plane
		/// sets which way its normal faces.
		/// </summary>
		public static Plane[] MakePlaneFrustum(float angle, Vector3 pos, Vector3 forward, Vector3 up)
		{
			Vector3 left = Quaternion.Euler(0f, -angle / 2, 0f) * forward;
			Vector3 right = Quaternion.Euler(0f, angle / 2, 0f) * forward;

			List<Plane> targetPlanes = new List<Plane>();
			targetPlanes.Add(new Plane(pos, pos + up, pos + left));
			targetPlanes.Add(new Plane(pos, pos + right, pos + up));
			targetPlanes.Add(new Plane(forward, pos));

			return targetPlanes.ToArray();
		}

		/// <summary>
		/// Reparents the child and resets its local position, rotation and scale, so it snaps onto
		/// the parent with its size taken relative to the parent.
		/// </summary>
		public static void SetParent(Transform parent, Transform child)
		{
			child.parent = parent;
			child.localPosition = Vector3.zero;
			child.localRotation = Quaternion.identity;
			child.localScale = Vector3.one;
		}

		/// <summary>
		/// Depth-first over the whole hierarchy, one recursion level per level of children.
		/// </summary>
		public static void SetLayerRecursively(Transform parent, int layer)
		{
			parent.gameObject.layer = layer;
			int count = parent.childCount;
			for (int i = 0; i < count; ++i)
			{
				Util.SetLayerRecursively(parent.GetChild(i), layer);
			}
		}

		/// <summary>
		/// The parent is set before its children; every child also gets its own active flag
		/// changed, not just the parent's.
		/// </summary>
		public static void SetActiveRecursively(Transform parent, bool active)
		{
			parent.gameObject.SetActive(active);
			int count = parent.childCount;
			for (int i = 0; i < count; ++i)
			{
				Util.SetActiveRecursively(parent.GetChild(i), active);
			}
		}

		/// <summary>
		/// Only Renderer.enabled is toggled, so GameObjects, colliders and scripts stay active.
		/// </summary>
		public static void SetRendererRecursively(Transform parent, bool active)
		{
			Renderer r = parent.GetComponent<Renderer>();
			if (r != null)
			{
				r.enabled = active;
			}
			int count = parent.childCount;
			for (int i = 0; i < count; ++i)
			{
				Util.SetRendererRecursively(parent.GetChild(i), active);
			}
		}

		/// <summary>
		/// Projects onto the infinite line through start and end, not onto the segment, so the
		/// result can lie beyond either endpoint.
		/// </summary>
		public static Vector3 GetClosestPointOnLine(Vector3 start, Vector3 end, Vector3 from)
		{
			return Vector3.Project(from - start, end - start) + start;
		}

		/// <summary>
		/// Clamps x, y and z each on their own through the Vector3 index 0..2.
		/// </summary>
		public static Vector3 ClampVector3(Vector3 min, Vector3 max, Vector3 data)
		{
			Vector3 result = Vector3.zero;
			for (int i = 0; i < 3; ++i)
			{
				result[i] = Mathf.Clamp(data[i], min[i], max[i]);
			}
			return result;
		}

		/// <summary>
		/// Measures on the horizontal plane only: both heights are zeroed first, so height
		/// differences from slopes or jumps do not count.
		/// </summary>
		public static float GetDistanceBetweenController(MoveController a, MoveController b)
		{
			Vector3 posA = a.CachedTransform.position;
			Vector3 posB = b.CachedTransform.position;

			posA.y = posB.y = 0;

			float dis = Vector3.Distance(posA, posB);
			return dis;
		}

		/// <summary>
		/// Searches by the GameManager tag on every call; returns null when no tagged object exists
		/// or it lacks a GameMgr component.
		/// </summary>
		public static GameMgr GetGameManager()
		{
			GameObject go = GameObject.FindWithTag("GameManager");
			if(go != null)
			{
				GameMgr mgr = go.GetComponent<GameMgr>();
				if(mgr != null)
				{
					return mgr;
				}
			}
		
			return null;
		}

		/// <summary>
		/// Sets every pixel one by one, then uploads once with Apply. RGB24 has no alpha channel,
		/// so the alpha of color is dropped, and no mipmaps are built.
		/// </summary>
		public static Texture2D CreateColorTexture(int width, int height, Color color)
		{
			Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGB24, false);

			if (texture2D != null)
			{
				texture2D.wrapMode = TextureWrapMode.Repeat;

				for (int x = 0; x < texture2D.width; x++)
				{
					for (int y = 0; y < texture2D.height; y++)
					{
						texture2D.SetPixel(x, y, color);
					}
				}

				texture2D.Apply();

				return texture2D;
			}

			return null;
		}

		/// <summary>
		/// Tests the parent's direct children first (Find also accepts a slash-separated path),
		/// then descends child by child. The first hit in that order is returned, or null if none
		/// matches.
		/// </summary>
		public static Transform FindRecursively(Transform parent, string name)
		{
			Transform target = parent.Find(name);
			if (target != null)
			{
				return target;
			}

			int count = parent.childCount;
			for (int i = 0; i < count; ++i)
			{
				target = FindRecursively(parent.GetChild(i), name);
				if (target != null)
				{
					return target;
				}
			}

			return null;
		}

		/// <summary>
		/// Casts 20 units down from 10 above the position on the ground layer. Returns the hit
		/// point, or the input position when no ground lies within 10 units above or below.
		/// </summary>
		public static Vector3 GetGroundContact(Vector3 position)
		{
			Vector3 pos = position;
			{
				pos.y += 10.0f;
			}

			RaycastHit hit;
			int mask = 1 << LayerMask.NameToLayer("ground");
			if (Physics.Raycast(pos, -Vector3.up, out hit, 20.0f, mask))
			{
				return hit.point;
			}
			return position;
		}

		/// <summary>
		/// Casts 8 units down from 5 above, so ground from 5 units above to 3 units below the
		/// position counts.
		/// </summary>
		public static bool IsOnGround(Vector3 position)
		{
			Vector3 pos = position;
			{
				pos.y += 5.0f;
			}
			
			RaycastHit hit;
			int mask = 1 << LayerMask.NameToLayer("ground");
			if (Physics.Raycast(pos, -Vector3.up, out hit, 8.0f, mask))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gives every CameraShake component that CameraShake.GetComponents returns the same
		/// distance, then starts each shake.
		/// </summary>
		public static void ShakeCamera(float distance)
		{
			CameraShake[] list = CameraShake.GetComponents();
			int length = list.Length;
			for (int i = 0; i < length; ++i)
			{
				CameraShake shake = list[i];
				shake.distance = distance;
				shake.Shake();
			}
		}

		#region 도형
		/// <summary>
		/// Creates a debug sphere with its collider removed. Scale is the diameter because the
		/// primitive's radius is 0.5. Each call creates a new material.
		/// </summary>
		public static Transform CreateSphere(float radius, Color color)
		{
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			if(go != null)
			{
				UnityEngine.Object.Destroy(go.GetComponent<Collider>());
				go.transform.localScale = new Vector3(radius * 2, radius * 2, radius * 2);
				go.GetComponent<Renderer>().material = new Material(Shader.Find("Transparent/VertexLit"));
				go.GetComponent<Renderer>().material.color = color;
				
				return go.transform;
			}
			
			return null;
		}

		/// <summary>
		/// Scale maps width, length and height to x, y and z in that order, so length runs along
		/// the vertical axis.
		/// </summary>
		public static Transform CreateCube(float width, float length, float height, Color color)
		{
			GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
			if(go != null)
			{
				UnityEngine.Object.Destroy(go.GetComponent<Collider>());
				go.transform.localScale = new Vector3(width, length, height);
				go.GetComponent<Renderer>().material = new Material(Shader.Find("Transparent/VertexLit"));
				go.GetComponent<Renderer>().material.color = color;
				
				return go.transform;
			}
			return null;
		}
		#endregion

		/// <summary>
		/// 인자값 또는 결과값이 항상 null 또는 empty가 아니다.
		/// </summary>
		public static string AppendString(params object[] strings)
		{
			// Concatenates each argument's ToString through the shared StringBuilder, then empties
			// the builder for the next call. Example: AppendString("A", "(+", 2, ')') gives
			// "A(+2)".
			int count = strings.Length;
			for (int i = 0; i < count; ++i)
			{
				sb.Append(strings[i]);
			}
			tempStr = sb.ToString();
			sb.Remove(0, sb.Length);
			return tempStr;
		}

		/// <summary>
		/// Returns the Contents field of the localized entry, or an empty string when the key is
		/// not found.
		/// </summary>
		public static string LocalizedContentsString(string keyword)
		{
			SDataLocalize localize = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
			if (localize != null)
			{
				return localize.Contents;
			}

			return string.Empty;
		}

		/// <summary>
		/// Same lookup as LocalizedContentsString but returns the Tooltip field.
		/// </summary>
		public static string LocalizedTooltipString(string keyword)
		{
			SDataLocalize localize = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
			if (localize != null)
			{
				return localize.Tooltip;
			}

			return string.Empty;
		}

		/// <summary>
		/// Reads the digits of value as a fixed-point number with point decimal places and trims
		/// trailing zeros. Examples: 1234 with 2 gives "12.34", 5 with 2 gives "0.05", 1200 with 2
		/// gives "12", and -5 with 1 gives "-0.5".
		/// </summary>
		public static string ReviseFloatError(float value, int point)
		{
			string str = value.ToString();
			// Left-pads with zeros until the text is longer than point, so at least one digit
			// remains in front of the decimal point.
			while (str.Length <= point)
			{
				str = str.Insert(0, "0");
			}

			while (str.Length > point && point > 0)
			{
				int i = str.Length - 1;
				// Each trailing zero removed also takes away one decimal place, so output such as
				// "12.00" does not appear.
				if(str[i].Equals('0')) 
				{
					point--;
					str = str.Remove(i, 1);
				}
				else
				{
					// A lone digit, or a minus sign and one digit, gets "0." so that a leading
					// zero stands in front of the point.
					if (str.Length == 1 || str.Length == 2 && str[0] == '-')
					{
						return str.Insert(str.Length - point, "0.");
					}
					return str.Insert(str.Length - point, ".");
				}
			}

			return str;
		}

		/// <summary>
		/// Same lookup as LocalizedContentsString but returns the Name field.
		/// </summary>
		public static string LocalizedNameString(string keyword)
		{
			SDataLocalize localize = SystemDataMgr.Instance.LocalizeMgr.Find(keyword);
			if (localize != null)
			{
				return localize.Name;
			}

			return string.Empty;
		}

		/// <summary>
		/// Letters of any script, decimal digits and letter numbers are allowed. Spaces,
		/// punctuation and symbols in the listed categories are blocked only when block_spcial_ch
		/// is true. Every other category, such as controls, marks and surrogate halves, is always
		/// blocked. The Hangul filler is checked up front because it is classed as a letter and
		/// would otherwise pass.
		/// </summary>
		public static bool IsBlockCharacter(bool block_spcial_ch, char character)
		{
			if (block_spcial_ch)
			{
				if (character.Equals('\u00A0') || character.Equals('\u3164'))
				{
					return true;
				}
			}
			UnicodeCategory category = Char.GetUnicodeCategory(character);
			switch (category)
			{
				case UnicodeCategory.UppercaseLetter:
				case UnicodeCategory.LowercaseLetter:
				case UnicodeCategory.OtherLetter:
				case UnicodeCategory.DecimalDigitNumber:
				case UnicodeCategory.LetterNumber:
				{
					return false;
				}

				case UnicodeCategory.SpaceSeparator:
				case UnicodeCategory.ConnectorPunctuation:
				case UnicodeCategory.DashPunctuation:
				case UnicodeCategory.InitialQuotePunctuation:
				case UnicodeCategory.FinalQuotePunctuation:
				case UnicodeCategory.OtherPunctuation:
				case UnicodeCategory.MathSymbol:
				case UnicodeCategory.CurrencySymbol:
				case UnicodeCategory.ModifierSymbol:
				{
					return block_spcial_ch;
				}
			}
						
			return true;
		}

		/// <summary>
		/// Removes blocked characters in place. The index advances only when a character is kept,
		/// so consecutive blocked characters are all removed. Example: with blocking on, "a b!"
		/// becomes "ab".
		/// </summary>
		public static string RemoveSpecialText(bool block_spcial_ch, string text)
		{
			int i = 0;
			while( i < text.Length )
			{
				if (Util.IsBlockCharacter(block_spcial_ch, text[i]))
				{
					text = text.Remove(i, 1);
				}
				else
				{
					i++;
				}
			}
			return text;
		}

		/// <summary>
		/// The array always has 32 bits, with bit 0 being the least significant bit of numeral.
		/// </summary>
		public static System.Collections.BitArray ToBitArray(int numeral)
		{
			return new System.Collections.BitArray(new int[] { numeral });
		}

		/// <summary>
		/// Reverses ToBitArray; a shorter array fills the low bits and leaves the high bits zero.
		/// </summary>
		public static int ToInt(System.Collections.BitArray binary)
		{
			if (binary == null)
			{
				throw new System.ArgumentNullException("binary");
			}
			if (binary.Length > 32)
			{
				throw new System.ArgumentException("must be at most 32 bits long");
			}
			
			var result = new int[1];
			binary.CopyTo(result, 0);
			return result[0];
		}

		#region Color
		/// <summary>
		/// Reading .material gives each renderer its own material instance, so materials shared
		/// elsewhere keep their color; only the first material of each renderer changes.
		/// </summary>
		public static void ChanageColor(GameObject game_object, UnityEngine.Color color)
		{
			UnityEngine.Renderer[] renderers = game_object.GetComponentsInChildren<UnityEngine.Renderer>();
			int size = renderers.Length;
			for (int i = 0; i < size; i++)
			{
				renderers[i].material.color = color;
			}
		}

		public static void DrawForward(Transform tr, Color color)
		{
			var from = tr.position;
			from.y += 1.0f;
			var to = from + tr.forward * 3.0f;
		}
		#endregion

		#region Vibrate
		public static IEnumerator StartVibrate(float left_motor, float right_motor, float delay)
		{
			yield return null;
		}
		#endregion
		/// <summary>
		/// In every AudioController in the scene, categories whose name contains "BGM" take the
		/// music option volume, and all others take the effects volume.
		/// </summary>
		public static void SetVolume()
		{
			AudioController[] controllers = GameObject.FindObjectsOfType<AudioController>();
			foreach (AudioController con in controllers)
			{
				foreach (AudioCategory cate in con.AudioCategories)
				{
					if (cate.Name.Contains("BGM"))
					{
						cate.Volume = GameCore.OptionBGM;
					}
					else
					{
						cate.Volume = GameCore.OptionSFX;
					}
				}
			}
		}

		#region StringBuilder
		/// <summary>
		/// Maps ISO 4217 currency codes to display symbols. Some Arabic-script entries carry a
		/// right-to-left mark and a trailing space.
		/// </summary>
		public static Dictionary<string, string> Currencies = new Dictionary<string, string>()
		{
			{ "AED", "د.إ.\u200F" },
			{ "AFN", "؋ " },
			{ "ALL", "Lek" },
			{ "AMD", "դր." },
			{ "ARS", "$" },
			{ "AUD", "$" },
			{ "AZN", "man." },
			{ "BAM", "KM" },
			{ "BDT", "৳" },
			{ "BGN", "лв." },
			{ "BHD", "د.ب.\u200F " },
			{ "BND", "$" },
			{ "BOB", "$b" },
			{ "BRL", "R$" },
			{ "BYR", "р." },
			{ "BZD", "BZ$" },
			{ "CAD", "$" },
			{ "CHF", "fr." },
			{ "CLP", "$" },
			{ "CNY", "¥" },
			{ "COP", "$" },
			{ "CRC", "₡" },
			{ "CSD", "Din." },
			{ "CZK", "Kč" },
			{ "DKK", "kr." },
			{ "DOP", "RD$" },
			{ "DZD", "DZD" },
			{ "EEK", "kr" },
			{ "EGP", "ج.م.\u200F " },
			{ "ETB", "ETB" },
			{ "EUR", "€" },
			{ "GBP", "£" },
			{ "GEL", "Lari" },
			{ "GTQ", "Q" },
			{ "HKD", "HK$" },
			{ "HNL", "L." },
			{ "HRK", "kn" },
			{ "HUF", "Ft" },
			{ "IDR", "Rp" },
			{ "ILS", "₪" },
			{ "INR", "रु" },
			{ "IQD", "د.ع.\u200F " },
			{ "IRR", "ريال " },
			{ "ISK", "kr." },
			{ "JMD", "J$" },
			{ "JOD", "د.ا.\u200F " },
			{ "JPY", "¥" },
			{ "KES", "S" },
			{ "KGS", "сом" },
			{ "KHR", "៛" },
			{ "KRW", "₩" },
			{ "KWD", "د.ك.\u200F " },
			{ "KZT", "Т" },
			{ "LAK", "₭" },
			{ "LBP", "ل.ل.\u200F " },
			{ "LKR", "රු." },
			{ "LTL", "Lt" },
			{ "LVL", "Ls" },
			{ "LYD", "د.ل.\u200F " },
			{ "MAD", "د.م.\u200F " },
			{ "MKD", "ден." },
			{ "MNT", "₮" },
			{ "MOP", "MOP" },
			{ "MVR", "ރ." },
			{ "MXN", "$" },
			{ "MYR", "RM" },
			{ "NIO", "N" },
			{ "NOK", "kr" },
			{ "NPR", "रु" },
			{ "NZD", "$" },
			{ "OMR", "ر.ع.\u200F " },
			{ "PAB", "B/." },
			{ "PEN", "S/." },
			{ "PHP", "PhP" },
			{ "PKR", "Rs" },
			{ "PLN", "zł" },
			{ "PYG", "Gs" },
			{ "QAR", "ر.ق.\u200F " },
			{ "RON", "lei" },
			{ "RSD", "Din." },
			{ "RUB", "р." },
			{ "RWF", "RWF" },
			{ "SAR", "ر.س.\u200F " },
			{ "SEK", "kr" },
			{ "SGD", "$" },
			{ "SYP", "ل.س.\u200F " },
			{ "THB", "฿" },
			{ "TJS", "т.р." },
			{ "TMT", "m." },
			{ "TND", "د.ت.\u200F " },
			{ "TRY", "TL" },
			{ "TTD", "TT$" },
			{ "TWD", "NT$" },
			{ "UAH", "₴" },
			{ "USD", "$" },
			{ "UYU", "$U" },
			{ "UZS", "so'm" },
			{ "VEF", "Bs. F." },
			{ "VND", "₫" },
			{ "XOF", "XOF" },
			{ "YER", "ر.ي.\u200F " },
			{ "ZAR", "R" },
			{ "ZWL", "Z$" },
		};

		/// <summary>
		/// The lookup is case-sensitive; an unknown code comes back as the code itself, so "XYZ" is
		/// shown as "XYZ".
		/// </summary>
		public static string GetCurrencySymbol(string code)
		{
			if (Currencies.ContainsKey(code))
			{
				return Currencies[code];
			}
			return code;
		}
		#endregion

		#region Device
		/// <summary>
		/// Computed once and cached. Diagonal pixels divided by dpi gives inches, and anything
		/// above 7 counts as a tablet. Example: 2048x1536 at 264 dpi gives 2560 / 264 ≈ 9.7, a
		/// tablet. A reported dpi of 0 gives infinity, which also counts as a tablet.
		/// </summary>
		public static DeviceType GetDeviceType()
		{
			if (deviceType != DeviceType.None)
			{
				return deviceType;
			}

			//inch = sqrt(width*width + height*height) / dpi.
			double diagonalDpi = Math.Sqrt((Screen.width * Screen.width) + (Screen.height * Screen.height)) / Screen.dpi;

			if (diagonalDpi > 7)
			{
				deviceType = DeviceType.Tablet;
			}
			else
			{
				deviceType = DeviceType.Mobile;
			}

			return deviceType;
		}
		#endregion

		/* 주의 사항
         *  로직과 무관한 유틸리티는 가급적 이 파일 대신 분리하여 파일을 만드는 것을 권장합니다.
         *  섞이면 문제 발생 시 원인 찾기 매우 힘듭니다.
         */
		#region 데이터 관련 유틸리티
		#region ItemUtil
		// 등급
		public static string GetItemGradeString(int grade, int transcendence = 0)
		{
			// Grades come in bands of five: 1–5 D, 6–10 C, 11–15 B, 16–20 A, 21–25 S, 26–30 S+,
			// and anything else falls back to D. A nonzero transcendence adds a suffix, e.g. grade
			// 22 with 3 gives "S(+3)".
			string rank = string.Empty;
			switch (grade)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					{
						rank = "D";
					}
					break;
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					{
						rank = "C";
					}
					break;

				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
					{
						rank = "B";
					}
					break;

				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
					{
						rank = "A";
					}
					break;

				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
					{
						rank = "S";
					}
					break;

				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
					{
						rank = "S+";
					}
					break;

				default:
					{
						rank = "D";
					}
					break;
			}

			if (transcendence != 0)
			{
				return AppendString(rank, "(+", transcendence, ')');
			}
			else
			{
				return rank;
			}
		}

		public static string GetItemGradeStep(int step)
		{
			// Steps 1–4 format the ITEMSTEP contents with the step number, step 5 uses the entry's
			// Name text instead, and any other step gives an empty string.
			SDataLocalize locale = SystemDataMgr.Instance.LocalizeMgr.Find("ITEMSTEP");
			switch (step)
			{
				case 1: return string.Format(locale.Contents, step);
				case 2: return string.Format(locale.Contents, step);
				case 3: return string.Format(locale.Contents, step);
				case 4: return string.Format(locale.Contents, step);
				case 5: return locale.Name;
			}
			return string.Empty;
		}

		/// <summary>
		/// Uses the same five-grade bands as GetItemGradeString; out-of-range grades share the grey
		/// of grades 1–5.
		/// </summary>
		public static Color32 GetItemGradeColor(int grade)
		{
			switch (grade)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
					return new Color32(201, 201, 201, 255);
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
					return new Color32(0, 174, 0, 255);
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
					return new Color32(0, 174, 211, 255);
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
					return new Color32(174, 0, 185, 255);
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
					return new Color32(222, 144, 0, 255);
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
					return new Color32(229, 193, 0, 255);
				default:
					return new Color32(201, 201, 201, 255);
			}
		}
		public static Color32 GetAbnormalHPColor(AbnormalType abnormal)
		{
			// Any abnormal type without its own case takes the default color; Weak shares its
			// color with item grades 16–20.
			switch (abnormal)
			{
				// stun 사랑색
				case AbnormalType.Stun:
					return new Color32(130, 91, 176, 255);
				// weak 기운홍
				case AbnormalType.Weak:
					return new Color32(174, 0, 185, 255);
				// poison 초록
				case AbnormalType.Poison:
					return new Color32(118, 148, 53, 255);
				// explosion 붉은 주황
				case AbnormalType.Explosion:
					return new Color32(201, 108, 29, 255);
				// Burn 선홍
				default:
					return new Color32(255, 48, 25, 255);
			}
		}
		#endregion
		#region UI
		public static void SetElementDamageColor(UILabel damage, ElementType element)
		{
			// Element types without a case leave the label's colors as they were.
			switch (element)
			{
				case ElementType.None:
					{
						damage.color = Color.white;
						damage.effectColor = Color.black;
					}
					break;

				case ElementType.Fire:
					{
						damage.color = new Color32(178, 51, 47, 255);
						damage.effectColor = Color.black;
					}
					break;

				case ElementType.Wind:
					{
						damage.color = new Color32(0, 176, 240, 255);
						damage.effectColor = Color.black;
					}
					break;

				case ElementType.Electronic:
					{
						damage.color = new Color32(255, 215, 0, 255);
						damage.effectColor = Color.black;
					}
					break;

				case ElementType.Darkness:
					{
						damage.color = new Color32(150, 150, 150, 255);
						damage.effectColor = Color.black;
					}
					break;
			}
		}

		// 상태이상
		public static void SetAbnormalDamageColor(UILabel damage, AbnormalType abnormal)
		{
			damage.color = Util.GetAbnormalHPColor(abnormal);
			damage.effectColor = Color.black;
		}

		/// <summary>
		/// The font grows as the matching resistance drops below 3000 and shrinks above it, one
		/// point per 1000. Example: default 20 with FireResist 1000 gives 20 + 2 = 22. The result
		/// is truncated, so 22.9 becomes 22. Elements without a case keep defaultSize.
		/// </summary>
		public static void SetDamageSize(UILabel damage, ElementType element, Ability ability, float defaultSize)
		{
			float textSize = defaultSize;
			switch (element)
			{
				case ElementType.None:
					{
						textSize = defaultSize + (3000.0f - ability.DefensePower) / 1000.0f;
					}
					break;
				case ElementType.Fire:
					{
						textSize = defaultSize + (3000.0f - ability.FireResist) / 1000.0f;
					}
					break;
				case ElementType.Wind:
					{
						textSize = defaultSize + (3000.0f - ability.WindResist) / 1000.0f;
					}
					break;
				case ElementType.Electronic:
					{
						textSize = defaultSize + (3000.0f - ability.ElectronicResist) / 1000.0f;
					}
					break;
				case ElementType.Darkness:
					{
						textSize = defaultSize + (3000.0f - ability.DarknessResist) / 1000.0f;
					}
					break;
			}
			damage.fontSize = (int)textSize;
		}
		#endregion

		public static int GetSalvationIndex()
		{
			// The integer upper bound is exclusive, so this returns one of the ten values 29700 to
			// 29709.
			return UnityEngine.Random.Range(29700, 29710);
		}

		public static int GetFriendlyMatchIndex()
		{
			// Returns 250000, 250001 or 250002, since the upper bound is exclusive.
			return UnityEngine.Random.Range(250000, 250003);
		}

		#region Particle
		public static GameObject PlayParticle(string name, Transform parent)
		{
			// Loads the prefab by name through ResourcesMgr, instantiates it under parent and
			// resets its local transform the same way SetParent does.
			GameObject prefab = ResourcesMgr.LoadResource(name) as GameObject;
			GameObject obj = GameObject.Instantiate(prefab) as GameObject;
			Transform transform = obj.transform;
			transform.parent = parent;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
			prefab = null;
			return obj;
		}
		#endregion



		public static void SetWeaponGradeEffect(UnityEngine.Transform weapon, int weapon_grade)
		{
			// Turns off both S-grade effects and the OtherWorld effect, then turns OtherWorld back
			// on only for a positive weapon_grade. The mesh effect binds to the first MeshRenderer
			// on the effect or above it, or else to a SkinnedMeshRenderer.
			Transform gradeEffect = null;

			gradeEffect = Util.FindRecursively(weapon, "Grade_S_01");
			if (gradeEffect != null)
			{
				gradeEffect.gameObject.SetActive(false);
			}

			gradeEffect = Util.FindRecursively(weapon, "Grade_S+_01");
			if (gradeEffect != null)
			{
				gradeEffect.gameObject.SetActive(false);
			}

			gradeEffect = Util.FindRecursively(weapon, "OtherWorld");
			if (gradeEffect != null)
			{
				gradeEffect.gameObject.SetActive(false);

				// OtherWorld is switched off first, so a grade of zero or below leaves it hidden.
				if (weapon_grade > 0)
				{
					gradeEffect.gameObject.SetActive(true);

					PSMeshRendererUpdater update = gradeEffect.GetComponent<PSMeshRendererUpdater>();
					if (update != null)
					{
						GameObject attach_object = null;

						MeshRenderer magic_renderer = gradeEffect.GetComponentInParent<MeshRenderer>();
						if (magic_renderer != null)
						{
							attach_object = magic_renderer.gameObject;
						}
						else
						{
							SkinnedMeshRenderer skin_renderer = gradeEffect.GetComponentInParent<SkinnedMeshRenderer>();
							if (skin_renderer != null)
							{
								attach_object = skin_renderer.gameObject;
							}
						}

						if (attach_object != null)
						{
							update.UpdateMeshEffect(attach_object);
						}
					}
				}
			}
		}

		public static EquipSlot GetEquipSlot(ItemType type)
		{
			// All the listed weapon types share the single Weapons slot; unlisted types return
			// None.
			switch (type)
			{
				case ItemType.OneHand:
				case ItemType.Blade:
				case ItemType.Lance:
				case ItemType.Dual:
				case ItemType.Hammer:
				case ItemType.Tachi:
				case ItemType.Gauntlet:
					{
						return EquipSlot.Weapons;
					}

				case ItemType.Head:
					{
						return EquipSlot.Head;
					}

				case ItemType.Upper:
					{
						return EquipSlot.Upper;
					}

				case ItemType.Lower:
					{
						return EquipSlot.Lower;
					}

				case ItemType.Gloves:
					{
						return EquipSlot.Gloves;
					}

				case ItemType.Boots:
					{
						return EquipSlot.Boots;
					}

				case ItemType.Cape:
					{
						return EquipSlot.Cape;
					}
				case ItemType.Necklace:
					{
						return EquipSlot.Necklace;
					}

				case ItemType.Ring:
					{
						return EquipSlot.Ring;
					}

				case ItemType.Bracelet:
					{
						return EquipSlot.Bracelet;
					}
			}

			return EquipSlot.None;
		}

		// 미리 출력 Grid에 TossInfo 추가
		public static void AddTossInfo(GameObject res, UIGrid grid, string key, float time, Color color, LocalizeType type)
		{
			// Spawns from the UI pool, resets the local transform under the grid, initializes the
			// entry, then Reposition lays out the grid again so the new entry takes its place.
			GameObject obj = Pools.SpawnUI(res, Vector3.zero, Quaternion.identity);
			obj.transform.parent = grid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;

			PlayTossInfo info = obj.GetComponent<PlayTossInfo>();
			info.Init(key, time, color, type);
			grid.Reposition();
		}
		/// <summary>
		/// Same spawn and layout as the keyed overload, but the entry is initialized from an item
		/// and a count.
		/// </summary>
		public static void AddTossInfo(GameObject res, UIGrid grid, SDataItem item, int count)
		{
			GameObject obj = Pools.SpawnUI(res, Vector3.zero, Quaternion.identity);
			obj.transform.parent = grid.transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.transform.localRotation = Quaternion.identity;

			PlayTossInfo info = obj.GetComponent<PlayTossInfo>();
			info.Init(item, count);
			grid.Reposition();
		}

		// 보석용은 따로 만들어준다.
		public static void GenerateRandomSkillData(SDataItem item, List<SkillData> listSKill)
		{
			// A zero index means the item has no random skill table.
			if(item.RandomSkillIndex == 0)
			{
				return;
			}

			SDataRandomSkill[] randoms = SystemDataMgr.Instance.RandomSkillMgr.Find(item.RandomSkillIndex);
			if(randoms != null)
			{
				List<SDataRandomSkill> list = new List<SDataRandomSkill>(randoms);
				// Integer Random.Range excludes the max, so the count runs from MinSkillCount to
				// MaxSkillCount - 1. Each pick is removed from the pool, so no entry repeats
				// within one item.
				int count = UnityEngine.Random.Range(item.MinSkillCount, item.MaxSkillCount);
				for(int i=0; i<count; ++i)
				{
					int sel = UnityEngine.Random.Range(0, list.Count);
					SkillType type = list[sel].Type;
					// Here the +1 includes the max: MinSkillPoint 3 and MaxSkillPoint 5 give 3, 4
					// or 5.
					int point = UnityEngine.Random.Range(list[sel].MinSkillPoint, list[sel].MaxSkillPoint+1);

					SkillData data = new SkillData();
					data.skill_index = (int)type;
					data.skill_point = point;
					listSKill.Add(data);
					list.RemoveAt(sel);
				}
			}
		}

		public static List<SkillData> GenerateSkillData(SDataItem item, bool random=true)
		{
			// Returns null for a null item. Otherwise it reads fixed skills from the first three
			// lookup SkillPoints, then adds random ones when random is true.
			if(item == null)
			{
				return null;
			}

			List<SkillData> skills = new List<SkillData>();			
			for(int i=0 ; i<3 ; ++i)
			{
				// Breaking out of the loop still lets the random skills below be added.
				if(item.Lookup == null)
				{
					break;
				}
				if( item.Lookup.SkillPoints == null || item.Lookup.SkillPoints.Length == 0 )
				{
					break;
				}
				SDataItemLookup.SkillPoint skillPoint = item.Lookup.SkillPoints[i];
				if (skillPoint.Type != SkillType.None)
				{
					// Fixed skills are kept only for Weapon and Armor categories; entries of type
					// None are skipped for every item.
					if (item.Category == ItemCategory.Weapon || item.Category == ItemCategory.Armor)
					{
						var data = new SkillData();
						data.skill_index = (int)skillPoint.Type;
						data.skill_point = skillPoint.Value;
						skills.Add(data);
					}
				}
			}

			if(random)
			{
				GenerateRandomSkillData(item, skills);
			}
			return skills;
		}

		// 지급품 지급
		public static bool GenerateInvenRandomItem(ItemType type)
		{
			// Picks one item of the type at random and adds it with a new serial and generated
			// skills; returns whether the inventory accepted it.
			List<SDataItem> list = SystemDataMgr.Instance.ItemMgr.FindByType(type);
			int count = UnityEngine.Random.Range(0, list.Count);
			long key = GenerateSerialNumber();
			if(Player.Instance.InvenMgr.SetItem(key, list[count], 1, GenerateSkillData(list[count]))) 
			{
				return true;
			}
			return false;
		}

		public static bool GenerateInvenItem(int indx, int count)
		{
			SDataItem item = SystemDataMgr.Instance.ItemMgr.Find(indx, false);
			// 아이템 재화는 다르게 코딩해야함
			if(item == null)
			{
				return false;
			}

			// Gem, Gold, MemoryShard and SkillPoint return true without touching the inventory.
			if (item.Type == ItemType.Gem)
			{
				return true;
			}

			if (item.Type == ItemType.Gold)
			{
				return true;
			}

			if(item.Type == ItemType.MemoryShard)
			{
				return true;
			}

			if (item.Type == ItemType.SkillPoint)
			{
				return true;
			}


			long key;
			// Expendables stack under their item Index as key with the given count; every other
			// item gets a fresh serial and its count is forced to 1.
			if(item.Category == ItemCategory.Expendable)
			{
				key = item.Index;
			}
			else
			{
				key = GenerateSerialNumber();
				count = 1;
			}

			if(Player.Instance.InvenMgr.SetItem(key, item, count, GenerateSkillData(item))) 
			{
				return true;
			}

			return false;
		}

		public static long GenerateSerialNumber()
		{
			return GetToken();
		}

		public static void TestGetnerateSerialNumber()
		{
			List<string> list = new List<string>();

			for(int i=0; i<maxToken; ++i)
			{
				ids[i] = GetToken().ToString();
			}

			int dup = 0;
			for(int i=0; i<maxToken; ++i)
			{
				string str = ids[i];
				int cnt = 0;
				for(int j=i+1; j<maxToken; ++j)
				{
					// A repeat found for a token is blanked in ids, so it is not counted again
					// when the outer loop reaches it.
					if(ids[j] != string.Empty && str == ids[j])
					{
						cnt++;
						ids[j] = string.Empty;
					}
				}
				if(cnt > 0)
				{
					list.Add(string.Format( "{0} : {1}", str, cnt));
					dup += cnt;
				}
				if(str != string.Empty) 
				{
					dup += 1;
				}
			}
		}

		/// <summary>
		/// Size of the ids buffer that TestGetnerateSerialNumber fills.
		/// </summary>
		static int maxToken = 1000;
		static string[] ids = new string[maxToken];
		/// <summary>
		/// Takes the 16 bytes of a new GUID and keeps each byte's last decimal digit, building a
		/// decimal number of at most 16 digits, which always fits in a long. Example: bytes 12,
		/// 255, 7 start the token with the digits 2, 5, 7. Leading zero digits make the number
		/// shorter.
		/// </summary>
		private static long GetToken()
		{
			Guid guid = Guid.NewGuid();
			byte[] hashCode = guid.ToByteArray();
			long token = 0;

			for(int index = 0; index < hashCode.Length; ++index)
			{
				int b = hashCode[index];
				int v = b % 10;

				token *= 10;
				token += v;
			}
			return token;
		}
		#endregion

		#region DES Encrypt Key
		/// <summary>
		/// 8byte 키 생성 - Base64 사용
		/// pw = Util.GenerateKey();
		/// </summary>
		public static string GenerateKey()
		{
			// Returns a random 8-byte DES key as 12 Base64 characters.
			DESCryptoServiceProvider des = (DESCryptoServiceProvider)DES.Create();
			return Convert.ToBase64String(des.Key);
		}

		/// <summary>
		/// pw must decode to exactly 8 bytes, as GenerateKey gives, because it fills both Key and
		/// IV. Reads the whole file, encrypts it with the provider's default CBC mode and PKCS7
		/// padding, and returns the ciphertext as Base64.
		/// </summary>
		public static string EncryptFile(string sInputFilename, string pw)
		{
			FileStream fsInput = new FileStream(sInputFilename, FileMode.Open, FileAccess.Read);

			DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
			DES.Key = System.Convert.FromBase64String(pw);
			DES.IV = System.Convert.FromBase64String(pw);

			MemoryStream ms = new MemoryStream();
			CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write);

			byte[] buffer = new byte[fsInput.Length];

			fsInput.Read(buffer, 0, buffer.Length);
			cs.Write(buffer, 0, buffer.Length);
			// FlushFinalBlock writes the padded last block; without it the output would stop
			// before the final block.
			cs.FlushFinalBlock();

			string str = Convert.ToBase64String(ms.ToArray());
			return str;
		}
		#endregion

		#region SavePrefsData
		public static void ExportEvents(MecanimEvent[] events)
		{
			string filePath = "D://test";
			
			ES2Writer writer = ES2Writer.Create(filePath);
			
			int eventSize = events.Length;
			
			// The count written first lets ImportEvents size its array before reading the events.
			writer.Write(eventSize);
			
			foreach(MecanimEvent ev in events)
			{
				writer.Write(ev);
			}
			
			writer.Save();
			writer.Dispose();
		}
			
		public static MecanimEvent[] ImportEvents()
		{
			string filePath = "C://test";
			ES2Reader reader = ES2Reader.Create(filePath);
			
			// Reads in the same order ExportEvents writes: the count, then that many events.
			int eventSize = reader.Read<int>();
			
			MecanimEvent[] events = new MecanimEvent[eventSize];
			
			for(int i=0; i<events.Length; ++i)
			{
				events[i] = reader.Read<MecanimEvent>();
			} 

			return events;
		}

		/// <summary>
		/// Shared by ObjectToByteArray and ByteArrayToObject; each call clears the stream first, so
		/// only one conversion can use it at a time.
		/// </summary>
		private static BinaryFormatter tmpBinaryFormatter = new BinaryFormatter();
		private static MemoryStream tmpMemoryStream = new MemoryStream();

		/// <summary>
		/// ToArray copies the used length, so the returned bytes stay valid after the stream is
		/// cleared by the next call.
		/// </summary>
		public static byte[] ObjectToByteArray(object obj)
		{
			if(obj == null)
			{
				return null;
			}
			
			ClearMemoryStream(tmpMemoryStream);
			tmpBinaryFormatter.Serialize(tmpMemoryStream, obj);
			return tmpMemoryStream.ToArray();
		}
		
		/// <summary>
		/// Copies the bytes into the shared stream and rewinds before deserializing; the data stays
		/// in the stream until the next call clears it.
		/// </summary>
		public static object ByteArrayToObject(byte[] arrBytes)
		{
			ClearMemoryStream(tmpMemoryStream);
			tmpMemoryStream.Write(arrBytes, 0, arrBytes.Length);
			tmpMemoryStream.Seek(0, SeekOrigin.Begin);

			object obj = tmpBinaryFormatter.Deserialize(tmpMemoryStream);

			return obj;
		}

		/// <summary>
		/// Zeroes the whole underlying buffer, not just the used part, then resets position and
		/// length; the capacity is kept, so later writes reuse the same buffer.
		/// </summary>
		public static void ClearMemoryStream(MemoryStream source)
		{
			byte[] temp_buff = source.GetBuffer();
			System.Array.Clear(temp_buff, 0, temp_buff.Length);
			source.Position = 0;
			source.SetLength(0);
		}

		/**
		 * Serialize a byte array into a string.
		 **/
		public static string ByteToString(byte[] strByte)
		{
			string str = Encoding.Default.GetString(strByte);
			return str;
		}

		/**
		 * Convert a string back into a Byte Array.
		 **/
		public static byte[] StringToByte(string str)
		{
			byte[] b = Encoding.UTF8.GetBytes(str);
			return b;
		}
		#endregion

		#region Collider Helper
		/// <summary>
		/// Rejects null and disabled renderers, renderers tagged Particle on themselves, their root
		/// or their direct parent, and any object named exactly "Shadow".
		/// </summary>
		static public bool IsValidRenderer(UnityEngine.Renderer r)
		{
			if (r == null) return false;
			if (!r.enabled) return false;

			// 이펙트는 빼줍니다.
			if (r.CompareTag("Particle")) return false;
			if (r.transform.root.CompareTag("Particle")) return false;
			if (r.transform.parent != null && r.transform.parent.CompareTag("Particle")) return false;
			if (string.Equals(r.gameObject.name, "Shadow")) return false;

			return true;
		}

		/// <summary>
		/// Compares the center gap on each axis with half the summed sizes. The test is strict, so
		/// boxes that only touch do not count, and ignoreZ skips the z test. Example: x centers 0
		/// and 3 with sizes 2 and 4 give 3 &lt; 3, false, so no overlap.
		/// </summary>
		static public bool Intersect(Bounds boundsA, Bounds boundsB, bool ignoreZ = false)
		{
			return Mathf.Abs(boundsA.center.x - boundsB.center.x) < Mathf.Abs(boundsA.size.x + boundsB.size.x) / 2.0f &&
				Mathf.Abs(boundsA.center.y - boundsB.center.y) < Mathf.Abs(boundsA.size.y + boundsB.size.y) / 2.0f && (ignoreZ ||
				Mathf.Abs(boundsA.center.z - boundsB.center.z) < Mathf.Abs(boundsA.size.z + boundsB.size.z) / 2.0f);
		}

		static public bool Intersect(Rect rectA, Rect rectB)
		{
			// Reads x and y as centers rather than as the Rect's corner; BoundsToRect stores the
			// bounds center there, so the two agree.
			return Mathf.Abs(rectA.x - rectB.x) < Mathf.Abs(rectA.width + rectB.width) / 2.0f &&
				Mathf.Abs(rectA.y - rectB.y) < Mathf.Abs(rectA.height + rectB.height) / 2.0f;
		}

		static public Rect BoundsToRect(Bounds bounds)
		{
			// The Vector3 center and size convert to Vector2 by dropping z, and the center becomes
			// the Rect position, so x and y hold a center, not the usual corner.
			return new Rect(bounds.center, bounds.size);
		}
		#endregion

	}
}

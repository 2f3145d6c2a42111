/*
 * On Start, rotates the object by amount over time with linear easing, repeating per loopType.
 */
using UnityEngine;

namespace TeltaNix.Assemble2D
{
	public class iTweenRotate : MonoBehaviour
	{
		public Vector3 amount;
		public float time;
		public iTween.LoopType loopType;

		private void Start ()
		{
			iTween.RotateBy (gameObject, iTween.Hash ("amount", amount, "time", time, "easetype", iTween.EaseType.linear, "looptype", loopType));
		}
	}
}

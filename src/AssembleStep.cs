/*
 * Holds one step's camera framing and its parts keyed by partId, and passes Init and PrepareStep
 * on to each part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TeltaNix.Assemble2D
{
	[Serializable]
	public class AssembleStep
	{
		public Vector3 cameraPosition;
		public float cameraSize;
		/// <summary>
		/// Unity does not serialize this; AssembleManager.Start fills it at runtime.
		/// </summary>
		private Dictionary<string, Part> partDictionary = new Dictionary<string, Part>();


		public void AddPart (Part part)
		{
			// Dictionary.Add throws on a duplicate partId within one step.
			partDictionary.Add (part.partId, part);
		}

		public void Init ()
		{
			foreach (Part part in partDictionary.Values) {
				part.Init ();
			}
		}

		public Part GetPart (string partId)
		{
			return partDictionary [partId];
		}

		public List<Part> GetPartList ()
		{
			return partDictionary.Values.ToList ();
		}

		public void PrepareStep ()
		{
			foreach (Part part in partDictionary.Values) {
				part.PrepareAssemble ();
			}
		}
	}
}

using UnityEngine;

namespace TeltaNix.Assemble2D
{
	/// <summary>
	/// One place on the model where a part goes; its SpriteRenderer shows the state in
	/// AssembleManager's colours.
	/// </summary>
	[RequireComponent (typeof(SpriteRenderer))]
	public class Part : MonoBehaviour
	{
		public string partId;
		public int step;
		public SpriteRenderer thumb;

		public bool assembled {
			get;
			private set;
		}

		public void Init ()
		{
			assembled = false;
			SetColor (AssembleManager.instance.inactiveColor);
		}

		public void PrepareAssemble ()
		{
			SetColor (AssembleManager.instance.waitAssembleColor);
		}

		public void BeginAssemble ()
		{
			SetColor (AssembleManager.instance.indicatorColor);
		}

		public void EndAssemble ()
		{
			if (!assembled) {
				SetColor (AssembleManager.instance.waitAssembleColor);
			}
		}

		public void SetAssembled ()
		{
			assembled = true;
			SetColor (AssembleManager.instance.activeColor);
		}

		private void SetColor (Color color)
		{
			GetComponent<SpriteRenderer> ().color = color;
		}
	}
}

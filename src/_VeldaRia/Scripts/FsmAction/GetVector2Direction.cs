/*
 * Writes the unit direction of a Vector2 variable into storeDirection, once on entry or on every
 * update when everyFrame is set.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

namespace _VeldaRia.Scripts.FsmAction
{
	[ActionCategory(ActionCategory.Vector2)]
	[HutongGames.PlayMaker.Tooltip("Get Vector2 Length.")]
	public class GetVector2Direction : FsmStateAction
	{
		[HutongGames.PlayMaker.Tooltip("The Vector2 to get the Direction from")]
		public FsmVector2 vector2;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[HutongGames.PlayMaker.Tooltip("The Vector2 the length")]
		public FsmVector2 storeDirection;
		
		[HutongGames.PlayMaker.Tooltip("Repeat every frame")]
		public bool everyFrame;

		public override void Reset()
		{
			vector2 = null;
			storeDirection = null;
			everyFrame = false;
		}

		public override void OnEnter()
		{
			DoVectorNormalize();

			if (!everyFrame)
			{
				Finish();
			}
		} 

		public override void OnUpdate()
		{
			DoVectorNormalize();
		}

		void DoVectorNormalize()
		{
			// Reset sets both fields to null, so an unassigned action leaves the store untouched
			// instead of failing.
			if (vector2 == null)
			{
				return;
			}

			if (storeDirection == null)
			{
				return;
			}

			// A zero or near-zero vector yields (0, 0); any other vector gives a result of length
			// 1.
			storeDirection.Value = vector2.Value.normalized;
		}
	}
}

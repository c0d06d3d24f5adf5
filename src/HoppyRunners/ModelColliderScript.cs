/*
 * Forwards this collider's trigger entries to the assigned runner's TriggerEntered.
 */
using UnityEngine;

namespace HoppyRunners
{
	class ModelColliderScript : MonoBehaviour 
	{
		public Runner runner;
		private void OnTriggerEnter (Collider otherCollider) 
		{
			runner.TriggerEntered (otherCollider);
		}
	}
}

/*
 * Turns off the on-screen movement tutorial when a collider owned by the main character enters
 * this trigger; other colliders are ignored.
 */
using UnityEngine;
using peldador.Cydevex.Characters;
using peldador.Cydevex.Controllers;
using peldador.Cydevex.Views;

public class HideMovementTutorialTrigger : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		ColliderContainer colliderContainer = collider.GetComponent<ColliderContainer>();
		if(colliderContainer != null && colliderContainer.Owner is MainCharacter)
		{
			OnScreenController.SetMovementTutorialActivation(false);
		}
	}
}

using UnityEngine;

public class BroadcastEnd : MonoBehaviour
{
	[SerializeField] private GameObject endGame;
	public void BroadcastEndMessage()
    {
        // Unlike the start message, this one requires a receiver, so Unity logs an error if
        // nothing in this hierarchy has an EndGame method.
        BroadcastMessage("EndGame"); // Broadcast the message to this and all child game objects in this scene.
        endGame.SetActive(true);
    }

    public void BroadcastStartMessage()
    {
        // Nothing needs to handle StartGame, so a missing receiver is not an error here.
        BroadcastMessage("StartGame", SendMessageOptions.DontRequireReceiver);// Broadcast the message to this and all child game objects in this scene. Don't give errors if no-one receives - "DontRequireReceiver" - maybe aren't any game objects with the specified method!
    }
}

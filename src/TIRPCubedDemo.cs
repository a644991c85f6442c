/*
 * Debug OnGUI panel with buttons that start a PCubed login with no completion callback and
 * register for push notifications. It also labels the server connection state and, when the
 * UserService has a current user, that user's PCubed ID.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Networking;
using MelriLor.Notifications;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.PCubed.Tasks;

/// <summary>
/// Simple PCubed Demo script
/// </summary>
public class TIRPCubedDemo : MonoBehaviour
{
	public void OnGUI()
	{
		GUILayout.BeginVertical();
		{
			if (GUILayout.Button("Login to PCubed"))
			{
				StartCoroutine(Singleton<TIRPCubedManager>.Instance.LoginToPCubed(null));
			}

			if (GUILayout.Button("Register for Push Notes"))
			{
				Singleton<TIRPCubedManager>.Instance.RegisterForPushNotifications();
			}

			GUILayout.Label("Connected to PCubed: " + (CoreObjectManager.ServerConnection.IsReady ? "Yes" : "No"));

			UserService userService = CoreObjectManager.ServiceManager.GetService<UserService>();
			if(userService != null && userService.CurrentUser != null)
			{
				GUILayout.Label("Current User ID: " + userService.CurrentUser.PCubedID);
			}
		}
		GUILayout.EndVertical();
	}
}

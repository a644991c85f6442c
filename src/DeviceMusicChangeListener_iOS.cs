/*
 * Implements the device music listener on iOS through two native functions linked into the app
 * itself (the "__Internal" import). One asks whether the device music player is playing, and the
 * other registers a GameObject name and a method name to receive music playing callbacks.
 */
using UnityEngine;
using System.Runtime.InteropServices;


public class DeviceMusicChangeListener_iOS : IDeviceMusicChangeListener
{
    [DllImport("__Internal", EntryPoint="DeviceMusicChangeListener_IsIPodMusicPlaying")]
    static extern bool DeviceMusicChangeListener_IsIPodMusicPlaying();
    [DllImport("__Internal", EntryPoint="DeviceMusicChangeListener_RegisterMusicPlayingCallback")]
    static extern void DeviceMusicChangeListener_RegisterMusicPlayingCallback(string gameObject, string method);

	public void RegisterAudioEventCallback(string gameobjectReceiverName, string methodReceiverName)
	{
		DeviceMusicChangeListener_RegisterMusicPlayingCallback(gameobjectReceiverName, methodReceiverName);
	}

	public bool IsActive()
	{
		return DeviceMusicChangeListener_IsIPodMusicPlaying();
	}
}

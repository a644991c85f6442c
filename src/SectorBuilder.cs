/*
 * Holds the room templates and the Rooms list that Sector and EnvironmentSelector read.
 */
using UnityEngine;
using System.Collections.Generic;

public class SectorBuilder : MonoBehaviour
{
	public AssetObject[]	Room3DTemplates;
	public AssetObject		RoomUITemplate;
	public List<Room>		Rooms;

    public void Build()
    {
    }
}

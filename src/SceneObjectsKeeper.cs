/*
 * Keeps the current scene's active wave managers and cat defender, reached through a static
 * Singleton that the first enabled instance claims.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;

public class SceneObjectsKeeper : MonoBehaviour {
	public static SceneObjectsKeeper Singleton;
	public List<WaveGroupManager> Waves;
	public Defender CatDefender;
	
	/// <summary>
	/// Resets the list and defender on each enable, dropping earlier registrations.
	/// </summary>
	public void OnEnable () {
		if ( Singleton == null ) { Singleton = this;}
		Waves = new List<WaveGroupManager>();
		CatDefender = null;
	}
	
	public void AddWave ( WaveGroupManager wave ) { 
		Waves.Add( wave );  
	}
	
	public void RemoveWave( WaveGroupManager wave ) { 
		Waves.Remove( wave );  
	}
	
	public void SetDefender( Defender defender ) { 
		CatDefender = defender; 
	}
	
	public void DestroyDefender() { 
		CatDefender = null; 
	}
}

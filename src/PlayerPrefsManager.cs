/*
 * Stores the game's settings, progress and counters in Unity PlayerPrefs through static properties
 * and methods, each reading or writing a fixed key or a key built from a prefix plus a number.
 * Unset keys read as 0, so flags are stored as 1 or 0 and counters start from zero. FirstTimeLoad
 * is meant to run at startup to seed sound, music, volume and recording defaults just once. Save
 * calls PlayerPrefs.Save to write pending changes to disk.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using SmartLocalization;

public class PlayerPrefsManager : MonoBehaviour {
	private static readonly string SCORE_KEY = "last_score";
	private static readonly string VOLUME_LEVEL_KEY = "volume";
	private static readonly string SETTINGS_SOUND = "settings_sound";
	private static readonly string SETTINGS_MUSIC_KEY = "settings_music";
	private static readonly string SETTINGS_DIFFICULTY = "difficulty";
	private static readonly string SETTINGS_USERNAME = "username";
    /// <summary>
    /// Prefix keys like this one are joined with an enum's integer value or a number, so
    /// achievement 3 is stored under "a_3".
    /// </summary>
    private static readonly string ACHIEVEMENTS_FULLFIL = "a_";
    private static readonly string LEVEL_COMPLETED = "l_";
	private static readonly string FIGHT_SCENE = "scene_";
	private static readonly string KILLED_COUNT = "killed";
	private static readonly string FIRED_COUNT = "fired";
	private static readonly string TUTORIAL_SHOWN = "t_";
	private static readonly string UNIFORM_MOUSE = "m_uni";
	private static readonly string UNIFORM_CAT = "c_uni";
	private static readonly string SURVIVAL_BEST_SCORE = "score";
	private static readonly string USER_UNIQUE_ID = "id";
	private static readonly string DID_GAME_EVER_LOADED = "loaded";
	private static readonly string SHELL_QUANTITY = "shell";
	private static readonly string UNLOCKED_WEAPON = "w_";
	private static readonly string UNLOCKED_MOUSE = "m_";
	private static readonly string RATE_US_QUESTION = "rate";
	private static readonly string PRODUCT_SHOWROOM = "p_";
	private static readonly string GAMES_COUNT = "gc";
    private static readonly string LAST_BONUS_IN = "bon";
    private static readonly string RECORD_GAME = "rec";
	private static readonly string GAME_CENTER_SIGN_IN = "gcs";
	private static readonly string DO_NOT_SHOW_SIGN_IN_PAGE = "sp";

    /// <summary>
    /// Seeds defaults only while the loaded flag still reads 0, the PlayerPrefs value for an unset
    /// key; setting it to 1 at the end means later calls leave the player's own choices untouched.
    /// </summary>
    public static void FirstTimeLoad()  {
        if ( PlayerPrefs.GetInt( DID_GAME_EVER_LOADED ) == 0 ) {
            Sound = true;
            Music = true;
            Volume = 0.6f;
            // Recording starts enabled only where Everyplay reports support.
            RecordGame = Everyplay.IsSupported();
            PlayerPrefs.SetInt( DID_GAME_EVER_LOADED, 1 );
        }
    }

	public static void Save() { 
		PlayerPrefs.Save();
	}

	public static int Score {
		get { 
			return PlayerPrefs.GetInt( SCORE_KEY ); 
		} 
		set { 
			PlayerPrefs.SetInt( SCORE_KEY, value ); 
		}
	}
	
	public static float Volume {
		get { 
			return PlayerPrefs.GetFloat( VOLUME_LEVEL_KEY ); 
		} 
		set { 
			PlayerPrefs.SetFloat( VOLUME_LEVEL_KEY, value ); 
		}
	}
	
	public static bool Sound {
		get { 
			return PlayerPrefs.GetInt( SETTINGS_SOUND ) == 1; 
		} 
		set { 
			PlayerPrefs.SetInt( SETTINGS_SOUND, value ? 1 : 0 ); 
		}
	}

    public static int LastBonusIn {
        get { 
            return PlayerPrefs.GetInt( LAST_BONUS_IN ); 
        } 
        set { 
            PlayerPrefs.SetInt( LAST_BONUS_IN, value ); 
        }
    }

	public static bool Music {
		get { 
			return PlayerPrefs.GetInt( SETTINGS_MUSIC_KEY ) == 1; 
		} 
		set { 
			PlayerPrefs.SetInt( SETTINGS_MUSIC_KEY, value ? 1 : 0 ); 
		}
	}

	/// <summary>
	/// Returns true whatever is stored, since no key is read.
	/// </summary>
	public static bool Tutorial {
		get {
			return true;
		}
	}

    public static bool RecordGame {
        get { 
            return PlayerPrefs.GetInt( RECORD_GAME ) == 1;
        } 
        set { 
            PlayerPrefs.SetInt( RECORD_GAME, value ? 1 : 0 ); 
        }
    }

    public static int Difficulty {
        get { 
            return PlayerPrefs.GetInt( SETTINGS_DIFFICULTY ); 
        } 
        set { 
            PlayerPrefs.SetInt( SETTINGS_DIFFICULTY, value ); 
        } 
    }

	public static int KilledCount {
		get { 
			return PlayerPrefs.GetInt( KILLED_COUNT ); 
		} 
		set { 
			PlayerPrefs.SetInt( KILLED_COUNT, value ); 
		} 
	}

	public static int FiredCount {
		get { 
			return PlayerPrefs.GetInt( FIRED_COUNT ); 
		} 
		set { 
			PlayerPrefs.SetInt( FIRED_COUNT, value ); 
		} 
	}

	public static int SurvivalBestScore {
		get { 
			return PlayerPrefs.GetInt( SURVIVAL_BEST_SCORE ); 
		} 
		set { 
			PlayerPrefs.SetInt( SURVIVAL_BEST_SCORE, value ); 
		} 
	}

	/// <summary>
	/// Has no setter: the first read of an empty or missing value creates and stores a new GUID, so
	/// later reads return that same id.
	/// </summary>
	public static string UserUniqueId {
		get {
			string value = PlayerPrefs.GetString( USER_UNIQUE_ID );

			if ( string.IsNullOrEmpty( value ) ) {
				value = Guid.NewGuid().ToString();
				PlayerPrefs.SetString( USER_UNIQUE_ID, value );
			}
			return value;
		}
	}

	public static string UserName {
		get {
			string value = PlayerPrefs.GetString( SETTINGS_USERNAME );
			
			if ( string.IsNullOrEmpty( value ) ) {
				// The integer overload of Random.Range excludes its upper bound, so generated
				// names run from Player0 to Player999998.
				value = "Player" + UnityEngine.Random.Range( 0, 999999 );
				PlayerPrefs.SetString( SETTINGS_USERNAME, value );
			}
			return value;
		}
		set {
			// Null or empty names are ignored, which keeps the previous or generated name in
			// place.
			if ( !string.IsNullOrEmpty( value ) ) {
				PlayerPrefs.SetString( SETTINGS_USERNAME, value );
			}
		}
	}

	public static int CatUniform {
		get { 
			return PlayerPrefs.GetInt( UNIFORM_CAT ); 
		} 
		set { 
			PlayerPrefs.SetInt( UNIFORM_CAT, value ); 
		}
	}

	public static int MouseUniform {
		get { 
			return PlayerPrefs.GetInt( UNIFORM_MOUSE ); 
		} 
		set { 
			PlayerPrefs.SetInt( UNIFORM_MOUSE, value ); 
		}
	}

	public static bool RateUsQuestion {
		get { 
			return PlayerPrefs.GetInt( RATE_US_QUESTION ) == 1; 
		} 
		set { 
			PlayerPrefs.SetInt( RATE_US_QUESTION, value ? 1 : 0 ); 
		}
	}

	/// <summary>
	/// Stored inverted: the key holds 1 when the page should be hidden, so an unset key reads as
	/// true; for example, assigning false writes 1.
	/// </summary>
	public static bool ShowSignInPage {
		get { 
			return PlayerPrefs.GetInt( DO_NOT_SHOW_SIGN_IN_PAGE ) == 0; 
		} 
		set { 
			PlayerPrefs.SetInt( DO_NOT_SHOW_SIGN_IN_PAGE, value ? 0 : 1 ); 
		}
	}

	public static bool AutomaticSignIn {
		get { 
			return PlayerPrefs.GetInt( GAME_CENTER_SIGN_IN ) == 1; 
		} 
		set { 
			PlayerPrefs.SetInt( GAME_CENTER_SIGN_IN, value ? 1 : 0 ); 
		}
	}

	public static int ShellQuantity {
		get { 
			return PlayerPrefs.GetInt( SHELL_QUANTITY ); 
		} 
		set { 
			PlayerPrefs.SetInt( SHELL_QUANTITY, value ); 
		}
	}

	/// <summary>
	/// Adds to the stored total through ShellQuantity, so a negative count lowers it; for example,
	/// 5 stored plus 3 stores 8.
	/// </summary>
	public static void AddShells( int count ) {
	    int nCount = ShellQuantity + count;
        PlayerPrefs.SetInt( SHELL_QUANTITY, nCount );
	}

    /// <summary>
    /// Increments the stored games count and returns the new total; for example, 4 stored becomes
    /// 5, and 5 is returned.
    /// </summary>
    public static int AddFinishedGame() {
        int nCount = PlayerPrefs.GetInt( GAMES_COUNT ) + 1;
        PlayerPrefs.SetInt( GAMES_COUNT, nCount );
        return nCount;
    }

	public static int GetCountOfAllGames {
		get {
			return PlayerPrefs.GetInt( GAMES_COUNT );
		}
    }

    public static void AchievementFullFilled( AchievementsEnum achievement ) {
        PlayerPrefs.SetInt( ACHIEVEMENTS_FULLFIL + ( (int)achievement ).ToString(), 1 );
    }

    /// <summary>
    /// Only a stored value of exactly 1 counts as fulfilled; an unset key reads 0 and returns
    /// false.
    /// </summary>
    public static bool IsAchievementFullFilled( AchievementsEnum achievement ) {
        if ( PlayerPrefs.GetInt( ACHIEVEMENTS_FULLFIL + ( (int)achievement ).ToString() ) == 1 ) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps the best star count per level by writing only when the new count is higher. With 2
    /// stored, completing with 3 stores 3, while completing with 1 leaves 2; an unplayed level
    /// reads 0, so any positive count is saved on the first completion.
    /// </summary>
    public static void LevelCompleted( int levelNumber, int countOfStars ) {
        if ( GetStarsForLevelCompletion( levelNumber ) < countOfStars ) {
            PlayerPrefs.SetInt( LEVEL_COMPLETED + levelNumber.ToString(), countOfStars );
        }
    }

    public static int GetStarsForLevelCompletion( int levelNumber ) {
        return PlayerPrefs.GetInt( LEVEL_COMPLETED + levelNumber.ToString() );
    }

    public static void SetFightScene( FightSceneEnum scene ) {
        PlayerPrefs.SetInt( FIGHT_SCENE + ( (int)scene).ToString(), 1 );
    }

    /// <summary>
    /// Garden is open without a stored flag; other scenes need SetFightScene to have written 1 for
    /// them.
    /// </summary>
    public static bool IsFightSceneOpen( FightSceneEnum scene ) {
        if ( scene == FightSceneEnum.Garden ) {
            return true;
        }
        return PlayerPrefs.GetInt( FIGHT_SCENE + ( (int)scene).ToString() ) == 1;
    }
   
    public static void TutorialShown( int levelNumber ) {
        PlayerPrefs.SetInt( TUTORIAL_SHOWN + levelNumber.ToString(), 1 );
    }

    /// <summary>
    /// Like the other flags, an unset key reads 0, so a level's tutorial counts as not shown until
    /// TutorialShown is called for it.
    /// </summary>
    public static bool WasTutorialShown( int levelNumber ) {
        return ( PlayerPrefs.GetInt( TUTORIAL_SHOWN + levelNumber.ToString() ) == 1 ) ? true : false;
    }

    public static void UnlockMouse( MouseType mouseType ) {
        // Skips the write when the mouse is already unlocked, including Private.
        if ( !IsMouseUnlocked( mouseType ) ) {
            PlayerPrefs.SetInt( UNLOCKED_MOUSE + (int)mouseType, 1 );
        }
    }

    public static bool IsMouseUnlocked( MouseType mouseType ) {
        // Private is always available.
        if ( mouseType == MouseType.Private ) {
            return true;
        }
        return ( PlayerPrefs.GetInt( UNLOCKED_MOUSE + (int)mouseType ) == 1 );
    }

    /// <summary>
    /// Writes nothing when the shot already counts as unlocked, so RoundShot and Shell never get a
    /// stored key.
    /// </summary>
    public static void UnlockWeapon( CannonShot shot ) {
        if ( !IsWeaponUnlocked( shot ) ) {
            PlayerPrefs.SetInt( UNLOCKED_WEAPON + (int)shot, 1 );
        }
    }
    
    public static bool IsWeaponUnlocked( CannonShot shot ) {
        // RoundShot and Shell are always available, whatever is stored.
        if ( shot == CannonShot.RoundShot || shot == CannonShot.Shell) {
            return true;
        }
        return ( PlayerPrefs.GetInt( UNLOCKED_WEAPON + (int)shot ) == 1 );
    }

    /// <summary>
    /// Counts how often a product has been shown; the first call on an unset key stores 1.
    /// </summary>
    public static void AddProductShowed( int productId ) {
        int oldValue = PlayerPrefs.GetInt( PRODUCT_SHOWROOM + productId );
        int newValue = oldValue + 1;
        PlayerPrefs.SetInt( PRODUCT_SHOWROOM + productId, newValue );
    }

    public static int GetProductShowedCount( int productId ) {
        return PlayerPrefs.GetInt( PRODUCT_SHOWROOM + productId );
    }
}

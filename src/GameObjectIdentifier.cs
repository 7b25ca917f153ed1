/*
 * Maps an ordered list of component type names to a RecognizedType by comparing it exactly against
 * a fixed table of expected component sequences. The table is a static jagged array. It is built
 * once, on the first constructor call, and every instance after that shares it. Identify accepts
 * names from a string array, a live GameObject or a GameObjectProxy. It logs the chain, walks the
 * enum values in order, and returns the first one whose sequence matches, or Unrecognized if none
 * does.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameObjectIdentifier {
	/// <summary>
	/// The table is indexed by the integer value of each RecognizedType, so every enum value must
	/// be a valid index below the member count. A member given no entry below keeps a null slot,
	/// which Identify skips.
	/// </summary>
	private static string[][] RECOGNIZED_TYPES;

	/// <summary>
	/// The table is filled only while it is still null, so later instances reuse the one built
	/// first and never rebuild it.
	/// </summary>
	public GameObjectIdentifier() {
		if (RECOGNIZED_TYPES == null){
			RECOGNIZED_TYPES = new string[Enum.GetValues(typeof(RecognizedType)).Length][];

			// This sequence is empty, so Player matches only a list that holds no component names
			// at all.
			RECOGNIZED_TYPES[(int)RecognizedType.Player] = new string[]{};
			RECOGNIZED_TYPES[(int)RecognizedType.NPC] = new string[]{
				"Transform", "CharacterController", "AI", "CharacterDamage", "NPCAttack", "AudioSource"
			};
			// Names are compared as exact strings. "AI.NavMeshAgent" here and "NavMeshAgent" in
			// PeasantZombie are therefore different, and one object can match only one of the two
			// entries.
			RECOGNIZED_TYPES[(int)RecognizedType.MutantPeasant] = new string[]{
				"Transform",
				"AI.NavMeshAgent",
				"BoxCollider",
				"Enemy",
				"EnemyStateMachine",
				"EnemyWeapon",
				"Stats",
				"AudioSource",
				"Rigidbody"
			};
			RECOGNIZED_TYPES[(int)RecognizedType.PeasantZombie] = new string[]{
				"Transform",
				"NavMeshAgent", 
				"BoxCollider",
				"Enemy",
				"EnemyStateMachine",
				"EnemyWeapon",
				"Stats",
				"AudioSource",
				"Rigidbody"
			};
			RECOGNIZED_TYPES[(int)RecognizedType.Weapon] = new string[]{
				"Transform",
				"BoxCollider", 
				"WeaponPickup",
				"Rigidbody",
			};
            RECOGNIZED_TYPES[(int)RecognizedType.WeaponC17] = new string[]{
                "Transform", "BoxCollider","Rigidbody","WeaponPickupC17"
            };
            RECOGNIZED_TYPES[(int)RecognizedType.WeaponC17WithSpin] = new string[]{
                "Transform", "BoxCollider","Rigidbody","WeaponPickupC17","Spin"
            };
            RECOGNIZED_TYPES[(int)RecognizedType.Ammo] = new string[]{
				"Transform",
				"BoxCollider", 
				"AmmoPickup",
				"Rigidbody",
				"MeshFilter",
				"MeshRenderer",
			};
            RECOGNIZED_TYPES[(int)RecognizedType.AmmoC17] = new string[]{
                "Transform", "BoxCollider","Rigidbody","AmmoPickupC17","MeshFilter","MeshRenderer"
            };
			
			RECOGNIZED_TYPES[(int)RecognizedType.AmmoC17_1] = new string[]{
				"Transform", 
				"BoxCollider", 
				"Rigidbody", 
				"AmmoPickupC17",
			};
            RECOGNIZED_TYPES[(int)RecognizedType.FirstAid] = new string[]{
                "Transform","MeshFilter","MeshRenderer","HealthPickup","Rigidbody","BoxCollider"
            };
            RECOGNIZED_TYPES[(int)RecognizedType.FirstAidC17] = new string[]{
                "Transform","HealthPickup","Rigidbody","BoxCollider"
            };
			RECOGNIZED_TYPES[(int)RecognizedType.AmmoModern] = new string[]{
				"Transform",
				"BoxCollider", 
                "AmmoPickup",
				"Rigidbody",
			};
			RECOGNIZED_TYPES[(int)RecognizedType.AmmoModernC17] = new string[]{
				"Transform",
				"BoxCollider",
				"Rigidbody",
				"AmmoPickupC17",
			};
            RECOGNIZED_TYPES[(int)RecognizedType.ExplosiveBarrel] = new string[]{ 
                "Transform", "MeshFilter", "MeshRenderer",
				"MeshCollider", 
                "Rigidbody",
                "AudioSource", 
                "ExplosiveObject",
            };
			RECOGNIZED_TYPES[(int)RecognizedType.ExplosiveBarrelWithStats] = new string[]{ 
				"Transform", "MeshFilter", "MeshRenderer",
				"MeshCollider", 
                "Rigidbody",
                "AudioSource", 
                "ExplosiveObject",
                "Stats"
			};


			RECOGNIZED_TYPES[(int)RecognizedType.LandMineWalker] = new string[]{ 
				"Transform", "Animator", "Rigidbody", "BoxCollider", "NavMeshAgent",
				"SpiderbotController", 
				"ExplosiveObject",
				"Stats",
				"AudioSource"
			};
            RECOGNIZED_TYPES[(int)RecognizedType.LandMineWalkerC17] = new string[]{ 
                "Transform", "Animator", "Rigidbody", "BoxCollider", "AI.NavMeshAgent",
                "SpiderbotController", 
                "ExplosiveObject",
                "Stats",
                "AudioSource"
            };
			RECOGNIZED_TYPES[(int)RecognizedType.ZombieRunner] = new string[]{ 
                "Transform",
                "NavMeshAgent",
                "BoxCollider",
				"ExplosiveObject",
                "Enemy",
				"EnemyStateMachine",
                "Stats",
                "AudioSource",
                "Rigidbody"
			};
            RECOGNIZED_TYPES[(int)RecognizedType.ZombieRunnerC17] = new string[]{ 
                "Transform",
                "AI.NavMeshAgent",
                "BoxCollider",
                "ExplosiveObject",
                "Enemy",
                "EnemyStateMachine",
                "Stats",
                "AudioSource",
                "Rigidbody"
            };
			// This list matches ZombieRunner's without the trailing Rigidbody. An object with
			// these components plus a Rigidbody at the end therefore identifies as ZombieRunner,
			// not ZombieExploder.
			RECOGNIZED_TYPES[(int)RecognizedType.ZombieExploder] = new string[]{ 
				"Transform",
				"NavMeshAgent",
				"BoxCollider", 
				"ExplosiveObject",
				"Enemy",
				"EnemyStateMachine",
                "Stats",
                "AudioSource"
			};
            RECOGNIZED_TYPES[(int)RecognizedType.Suicider] = new string[]{ 
                "Transform", "AudioSource", "ExplosiveObject",
                "CharacterController", 
                "AI"
            };
            {
                RECOGNIZED_TYPES[(int)RecognizedType.Corpse] = new string[]{ 
                    "Transform",
                    "RemoveBody"
                };
            }
            // This sequence is identical to Weapon's, and AmmoModernC17 is identical to AmmoC17_1.
            // For each such pair, Identify returns whichever value comes first in enum order.
            RECOGNIZED_TYPES[(int)RecognizedType.WeaponPrefab] = new string[]{ 
                "Transform", "BoxCollider", "WeaponPickup", "Rigidbody"
            };
        }
    }
	
	/// <summary>
	/// Both order and length count. For example, {"Transform","RemoveBody"} yields Corpse, while
	/// {"RemoveBody","Transform"}, or the same two names plus one more, yields Unrecognized.
	/// </summary>
	public RecognizedType Identify(string[] componentNames) {
        
        // Builds a space-separated copy of the names for the log line only; it has no effect on
        // the result.
        string s = string.Empty;
        foreach (string name in componentNames)
        {
            s += name + " ";
        }
        Debug.LogFormat("<color=blue><b>Component Chain: {0} </b></color> ", s);
        // Enum.GetValues lists members sorted by value, so when several entries hold the same
        // sequence, the one with the lowest value is returned.
        foreach (RecognizedType recognizedType in Enum.GetValues(typeof(RecognizedType))) {
			if (RECOGNIZED_TYPES[(int)recognizedType] != null && RECOGNIZED_TYPES[(int)recognizedType].SequenceEqual(componentNames)) {
				return recognizedType;
			}
		}
		return RecognizedType.Unrecognized;
	}

	/// <summary>
	/// Both of these overloads just extract the names and defer to the string-array version. A live
	/// object and its proxy therefore identify the same way whenever their component name lists
	/// agree.
	/// </summary>
	public RecognizedType Identify(GameObject go) {
		return Identify(go.GetComponentNames());
	}
	public RecognizedType Identify(GameObjectProxy gop) {
		return Identify(gop.GetComponentNames());
	}
}

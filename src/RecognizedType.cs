/// <summary>
/// The kinds of object GameObjectIdentifier tells apart by component names. Values run from 0 with
/// no gaps, as its table needs; Unrecognized has no entry there.
/// </summary>
public enum RecognizedType
{
    Player,
    NPC,
    MutantPeasant,
    PeasantZombie,
    Weapon,
    WeaponC17,
    WeaponC17WithSpin,
    Ammo,
    AmmoC17,
    AmmoC17_1,
    FirstAid,
    FirstAidC17,
    AmmoModern,
    AmmoModernC17,
    ExplosiveBarrel,
    ExplosiveBarrelWithStats,
    LandMineWalker,
    LandMineWalkerC17,
    ZombieRunner,
    ZombieRunnerC17,
    ZombieExploder,
    Suicider,
    Corpse,
    WeaponPrefab,
    Unrecognized
}

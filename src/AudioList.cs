/*
 * Declares a flat catalogue of public static string fields whose values each repeat the field's
 * own name character for character. There are no methods and no shared state beyond the fields
 * themselves: code reads a field and gets that text back. Entries cluster by shared prefixes such
 * as Hero, Tower, Soldier, Worm, Dragon and IcyBird. Numbered families such as Sword1 to Sword5
 * let a name be formed as a prefix plus an index.
 */
using UnityEngine;

/// <summary>
/// The fields are static but neither const nor readonly, so any code may assign a new string to one
/// at runtime, and every later read of that field returns the new text rather than the literal
/// shown here.
/// </summary>
public class AudioList  {

	/// <summary>
	/// Renaming a field does not alter the string it holds, and editing a value does not rename the
	/// field; both must be changed together to keep them equal.
	/// </summary>
	public static string ClickButton="ClickButton";
	public static string  VoiceHeroArrow="VoiceHeroArrow";
	public static string  VoiceHeroMagic="VoiceHeroMagic";
	public static string  VoiceHeroAntelope="VoiceHeroAntelope";
	public static string  VoiceHeroKnight="VoiceHeroKnight";
	public static string  VoiceHeroPig="VoiceHeroPig";
	/// <summary>
	/// Sword1 through Sword5 form a five-member family; "Sword" + 3 gives "Sword3", the text stored
	/// in Sword3, whereas an index of 0 or 6 gives a string no field here holds.
	/// </summary>
	public static string  Sword1="Sword1";
	public static string  Sword2="Sword2";
	public static string  Sword3="Sword3";
	public static string  Sword4="Sword4";
	public static string  Sword5="Sword5";
	public static string  FireArrow="FireArrow";
	public static string  HeroMagicDie="HeroMagicDie";
	public static string  HeroArrowDie="HeroArrowDie";
	public static string  HeroKnightDie="HeroKnightDie";
	public static string  HeroAntelopeDie="HeroAntelopeDie";
	public static string  HeroPigDie="HeroPigDie";
	public static string  HeroArrowDragon="HeroArrowDragon";
	public static string  HeroAntelopeShield="HeroAntelopeShield";
	public static string  HeroKnightSkill="HeroKnightSkill";
	public static string  HeroKnightSkillNone="HeroKnightSkillNone";
	public static string  HeroMagicSkill="HeroMagicSkill";
	public static string  BuildTower="BuildTower";
	public static string  Loading="Loading";
	public static string  LoadingCloseDoor="LoadingCloseDoor";
	public static string  LoadingOpenDoor="LoadingOpenDoor";
	public static string  CoinNextWave="CoinNextWave";
	public static string  NextWave="NextWave";
	public static string  CallWave="CallWave";
	public static string  SellTower="SellTower";
	public static string  UpgradeTower="UpgradeTower";
	public static string  TowerHellFire="TowerHellFire";
	public static string  StartGamePlay="StartGamePlay";
	public static string  Click="Click";
	public static string  SelectTower="SelectTower";
	public static string  BoomCannon="BoomCannon";
	public static string  FireCannon="FireCannon";
	public static string   Skill1Cannon="Skill1Cannon";
	public static string   FireMagic="FireMagic";
	public static string   WindMagic="WindMagic";
	/// <summary>
	/// SoldierAttack has three numbered members while SoldierVoice below has five, so the valid
	/// index range differs between the two prefixes: 1 to 3 versus 1 to 5.
	/// </summary>
	public static string   SoldierAttack1="SoldierAttack1";
	public static string   SoldierAttack2="SoldierAttack2";
	public static string   SoldierAttack3="SoldierAttack3";
	public static string   SoldierVoice1="SoldierVoice1";
	public static string   SoldierVoice2="SoldierVoice2";
	public static string   SoldierVoice3="SoldierVoice3";
	public static string   SoldierVoice4="SoldierVoice4";
	public static string   SoldierVoice5="SoldierVoice5";
	public static string   TowerArrowComplete="TowerArrowComplete";
	public static string   TowerCannonComplete="TowerCannonComplete";
	public static string   TowerSoldierComplete="TowerSoldierComplete";
	public static string   TowerMagicComplete="TowerMagicComplete";
	public static string  GetExp="GetExp";
	public static string   PopExp="PopExp";
	public static string   EnableBoard="EnableBoard";
	public static string   GetGift="GetGift";
	public static string    UnlockHero="UnlockHero";
	public static string    UpgradeHero="UpgradeHero";
	public static string    SkillHeroMagic="SkillHeroMagic";
	/// <summary>
	/// HeroPigAttack is numbered 1 to 3 like SoldierAttack; HeroPigTransform shares the prefix but
	/// carries no index.
	/// </summary>
	public static string    HeroPigAttack1="HeroPigAttack1";
	public static string    HeroPigAttack2="HeroPigAttack2";
	public static string    HeroPigAttack3="HeroPigAttack3";
	public static string    HeroPigTransform="HeroPigTransform";
	public static string    HeroMagicAttack="HeroMagicAttack";
	public static string    BulletHeroMagic="BulletHeroMagic";
	/// <summary>
	/// The lowercase h appears in both name and value, so "Skill3HeroMagic" with a capital H would
	/// not equal it under ordinal comparison.
	/// </summary>
	public static string    Skill3heroMagic="Skill3heroMagic";
	public static string    HeroAntelopeSkill="HeroAntelopeSkill";
	public static string    Freeze="Freeze";
	public static string    ItemBoom="ItemBoom";
	public static string    ItemHeal="ItemHeal";
	public static string    Meteor="Meteor";
	public static string    Rain="Rain";
	public static string    RainBurn="RainBurn";
	public static string    ItemEnchanted="ItemEnchanted";
	public static string    ItemLightning="ItemLightning";
	public static string    Lightning="Lightning";
	public static string    Heart="Heart";
	public static string    RunStep1="RunStep1";
	public static string    RunStep2="RunStep2";
	public static string    Star="Star";
	public static string    Lose="Lose";
	public static string    Win="Win";
	public static string    PopHero="PopHero";
	/// <summary>
	/// Count is just another entry whose value is the text "Count", not a tally of the fields in
	/// this class.
	/// </summary>
	public static string    Count="Count";
	public static string    StoneUp1="StoneUp1";
	public static string    StoneUp2="StoneUp2";
	public static string    StoneUp3="StoneUp3";
	public static string    StoneFly="StoneFly";
	/// <summary>
	/// The single-p spelling is used in both identifier and value, so matching text must spell it
	/// the same way.
	/// </summary>
	public static string    WormApear="WormApear";
	public static string    WormAttack="WormAttack";
	public static string    WormDie="WormDie";
	public static string    HeroDemonJump="HeroDemonJump";
	public static string    HeroDemonDrop="HeroDemonDrop";
	public static string    HeroDemonVoice="HeroDemonVoice";
	public static string    HeroDemonCarryAttack="HeroDemonCarryAttack";
	public static string    HeroDemonSkill3="HeroDemonSkill3";
	public static string    HeroDemonAttack="HeroDemonAttack";
	public static string    EnemyPigDie="EnemyPigDie";
	public static string    SoundBuyGem="SoundBuyGem";
	public static string    SoundElixir="SoundElixir";
	public static string    SmallBomb="SmallBomb";
	public static string    Enemy5Die="Enemy5Die";
	public static string    WormDown="WormDown";
	public static string    EnemyBomb="EnemyBomb";
	public static string    WormInWater="WormInWater";
	public static string    DragonExplosion="DragonExplosion";
	public static string    EnemyStoneDie="EnemyStoneDie";
	public static string    WormBossDie="WormBossDie";
	public static string    WormBossExplosion="WormBossExplosion";
	public static string    DragonBreath="DragonBreath";
	public static string    DragonFire="DragonFire";
	public static string    DragonStand="DragonStand";
	public static string    DragonSleep="DragonSleep";
	/// <summary>
	/// DragonSleep has no number while this sibling has 2, so there is no DragonSleep1 entry.
	/// </summary>
	public static string    DragonSleep2="DragonSleep2";
	public static string    IcyBirdAwake="IcyBirdAwake";
	public static string    IcyBirdWing="IcyBirdWing";
	public static string    IcyBirdAttack="IcyBirdAttack";
	public static string    IcyBirdFreeze="IcyBirdFreeze";
	public static string    IcyBirdFreezeBroken="IcyBirdFreezeBroken";
	public static string    IceBreak="IceBreak";
	public static string    SoundMenu="SoundMenu"; 
	public static string    SoundStartGame="SoundStartGame";
	public static string    SoundLoading="SoundLoading";
	public static string    SoundGamePlay1="SoundGamePlay1";
	public static string    SoundGamePlay2="SoundGamePlay2";
	public static string    SoundGamePlay3="SoundGamePlay3";
	
}

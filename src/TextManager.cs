/*
 * A ScriptableObject asset that holds every localized UI string for one language. The strings are
 * grouped into nested serializable classes, one per screen or board, so Unity's inspector edits
 * them as nested foldouts. LoadData matches the language field to choose the active asset. All
 * other fields are plain text data with no logic, and arrays let a group hold any number of lines.
 */
using System;
using UnityEngine;


/// <summary>
/// Adds a "Create TextManager" entry to Unity's Assets &gt; Create menu, with the default file name
/// TextManager. The order value sets its position in that menu.
/// </summary>
[CreateAssetMenu(fileName = "TextManager", menuName = "Create TextManager", order = 2)]
public class TextManager : ScriptableObject
{
    /// <summary>
    /// Unity only serializes fields of nested classes marked [Serializable]. Without the attribute
    /// the group would neither appear in the inspector nor persist in the asset.
    /// </summary>
    [Serializable]
    public class NameLevelMode
    {
        public string[] nameMode;
    }
    [Serializable]
    public class TextInfoLevelAllTower
    {
        /// <summary>
        /// This inner class needs its own attribute for its three strings to be stored.
        /// </summary>
        [Serializable]
        public class TextInfoLevelTower
        {
            public string infoLevel1;
            public string infoLevel2;
            public string infoLevel3;
        }
        /// <summary>
        /// There is one fixed field per tower rather than an indexed list, so adding a tower means
        /// adding a field here and filling it in every language asset.
        /// </summary>
        public TextInfoLevelTower towerSoldier;
        public TextInfoLevelTower towerCannon;
        public TextInfoLevelTower towerMagic;
        public TextInfoLevelTower towerArrow;
    }
    [Serializable]
    public class AllTextInfoSkillHero
    {
        [Serializable]
        public class TextInfoSkillHero
        {
            /// <summary>
            /// Four texts, the same count as DataHero.TypeSkill's four values.
            /// </summary>
            public string textInfoSkill1;
            public string textInfoSkill2;
            public string textInfoSkill3;
            public string textInfoSkill4;
        }
        /// <summary>
        /// Heroes are fixed fields, so a new hero needs a new field here and text in each language
        /// asset.
        /// </summary>
        public TextInfoSkillHero heroArrow;
        public TextInfoSkillHero heroPig;
        public TextInfoSkillHero heroAntelope;
        public TextInfoSkillHero heroKnight;
        public TextInfoSkillHero heroMagic;
        public TextInfoSkillHero heroPurpleDemon;
        public TextInfoSkillHero heroNecromancer;
    }
    [Serializable]
    public class InfoBoardConfirm
    {
        public string confirmExitGamePlay;
        public string confirmReplayGame;
    }
    [Serializable]
    public class TextNoticeBoardGetEXP
    {
        public string hasCollect;
        public string hasCollect2;
        public string hasNotCollect;
    }
    [Serializable]
    public class TextButtonBoardSettingMenu
    {
        public string nameBoard;
        public string nameButtonLanguage;
        public string nameButtonContact;
        public string nameButtonSave;
        public string nameButtonLoad;
        public string nameSound;
        public string nameMusic;
    }
    [Serializable]
    public class TextButtonBoardGift
    {
        public string nameBoard;
        public string nameButtonCollect;
        public string nameButtonOk;
    }
    [Serializable]
    public class TextButtonBoardShop
    {
        public string nameBoard;
        public string textTabGems;
        public string textTabCombo;
        public string textTabItem;
        public string textTabElixir;
        /// <summary>
        /// This class nests inside the shop board class and is serialized through the itemShopExtra
        /// field below.
        /// </summary>
        [Serializable]
        public class ItemShopExtra
        {
            public string textOwn;
            /// <summary>
            /// The asset sets the length of this array.
            /// </summary>
            public string[] infoItem;
         }
        public ItemShopExtra itemShopExtra;
     }
    [Serializable]
    public class TextBoardSelectHero
    {
        [Serializable]
        public class NameButton
        {
            public string nameButtonPlay;
            public string nameButtonSelectItem;
        }
        /// <summary>
        /// Unlike the other boards, the name here is an array.
        /// </summary>
        public string[] nameBoardSelectHero;
        public string nameBoardPopUpHero;
        public string nameBoardSelectItem;
        public NameButton nameButton;
    }
    [Serializable]
    public class TextBoardUpgradHero
    {
        [Serializable]
        public class NameButton
        {
            public string nameButtonUpgradeHero;
            public string nameButtonBuyHero;
        }
        public string nameBoardUpgradeHero;
        public NameButton nameButton;
    }
    [Serializable]
    public class TextUIMenu
    {
        public string nameButtonQuest;
        public string nameButtonShop;
        public string nameButtonHero;
        public string nameButtonMap;
        public string nameButtonTower;
        public string nameButtonGift;
        public string nameButtonGetExp;
        public string nameButtonBonus;
        public string nameButtonLeaderBoard;
        public string nameButtonFb;
        public string nameButtonChampion;
        public string nameButtonFeedback;
    }
    [Serializable]
    public class TextBoardUpgradeTower
    {
        [Serializable]
        public class NameButton
        {
            public string nameButtonReset;
            public string nameButtonUpgrade;
            public string nameButtonDone;
        }
        public string nameBoard;
        public NameButton nameButton;
    }
    [Serializable]
    public class TextBoardSettingsInGame
    {
        public string nameBoard;
        public string nameButtonResume;
    }
    [Serializable]
    public class TextBoardGameOver
    {
        public string nameButtonHome;
        public string nameButtonHomeLose;
        public string nameButtonReplay;
    }
    [Serializable]
    public class TextNameQuest
    {
        public string[] quests;
    }
    [Serializable]
    public class TextBoardQuest
    {
        public string nameBoard;
        public string nameButtonGo;
        public string nameButtonClaim;
    }
    [Serializable]
    public class TextBoardLoading
    {
        public string textLoading;
    }
    [Serializable]
    public class TextHeroTalk
    {
        /// <summary>
        /// There are talk lines for three maps only.
        /// </summary>
        public string[] talkMap1;
        public string[] talkMap2;
        public string[] talkMap3;
    }
    [Serializable]
    public class TextBossTalk
    {
        /// <summary>
        /// There is boss talk for a single map.
        /// </summary>
        public string[] talkMap1;
    }
    [Serializable]
    public class TextBoardWiki
    {
        [Serializable]
        public class TextTabMain
        {
            public string nameTabGamePlayTips;
            public string nameTabEnemy;
            public string nameTabTower;
        }
        [Serializable]
        public class TextTabGamePlayTips
        {
            /// <summary>
            /// Pairs a tip name with its description. The textInfoTips array holds as many tips as
            /// the asset defines.
            /// </summary>
            [Serializable]
            public class TextInfoTips
            {
                public string nameType;
                public string description;
            }
            public TextInfoTips[] textInfoTips;
        }
        [Serializable]
        public class TextTabEnemies
        {
            public string[] descriptionEnemies;
        }
        [Serializable]
        public class TextTabTower
        {
            public string[] descriptionTower;
        }
        public TextTabMain textTabMain;
        public TextTabGamePlayTips textTabGamePlayTips;
        public TextTabEnemies textTabEnemies;
        public TextTabTower textTabTower;
    }
    [Serializable]
    public class TextBoardDailyOffer
    {
        public string congratulation;
        public string nameBoard;
    }

    /// <summary>
    /// The LoadData.language setter compares this value to pick the active asset, so each language
    /// asset should set it differently.
    /// </summary>
    public LoadData.Language language;

    public string textNoticeChangeLanguage;
    public string textIntro;
    public string textNoticeNotEnoughStar;
    public string textNoticeLogoutFacebook;
    /// <summary>
    /// Unity stores these fields by name, so renaming one drops its text from existing assets.
    /// </summary>
    public TextInfoLevelAllTower textInfoLevelAllTower;
    public AllTextInfoSkillHero allTextInfoSkillHero;
    public InfoBoardConfirm infoBoardConfirm;
    public TextNoticeBoardGetEXP textNoticeBoardGetEXP;
    public NameLevelMode nameLevelMode;
    public TextButtonBoardSettingMenu textButtonBoardSettingMenu;
    public TextButtonBoardGift textButtonBoardGift;
    public TextButtonBoardShop textButtonBoardShop;
    public TextBoardSelectHero textBoardSelectHero;
    public TextBoardUpgradHero textBoardUpgradeHero;
    public TextUIMenu textUIMenu;
    public TextBoardUpgradeTower textBoardUpgradeTower;
    public TextBoardSettingsInGame textBoardSettingsInGame;
    public TextBoardGameOver textBoardGameOver;
    public TextNameQuest textNameQuest;
    public TextBoardQuest textBoardQuest;
    public TextBoardLoading textBoardLoading;
    public TextHeroTalk textHeroTalk;
    public TextBossTalk textBossTalk;
    public TextBoardWiki textBoardWiki;
    public TextBoardDailyOffer textBoardDailyOffer;
    public string textNoticeFeedback;

}

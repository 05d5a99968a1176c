/*
 * Drives the role, costume, weapon shop, treasure and awesome pack screens through the Play and
 * Engine helpers. Each test logs in a fresh player, can edit the in-memory profile before the home
 * page settles, and clicks into a screen. It then taps rows and buttons and checks labels, live
 * UserInfo fields and the profile returned by Play.Saved(). Enter, Row and Step are shared by the
 * UI tests: Enter opens a screen and returns the live profile, Row finds a visible grid row by a
 * child's sprite, and Step turns a path token into a tap or a click. The price tests call RoleInfo
 * and WeaponInfo directly without opening a screen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The role screen and its costumes, the weapon shop, the treasures and the awesome pack.</summary>
public class ShopTests
{
    /// <summary>Logs in a new player, readies the profile, lets the home page settle and opens a screen
    /// with its button.</summary>
    static UserInfo Enter(string button, Action<UserInfo> ready = null)
    {
        // Logging in under a name from Play.NewName() on every call keeps the tests from working
        // on one shared account name.
        Play.Login(Play.NewName());
        if (ready != null)
        {
            // The hook runs before the home page is given time and before the screen opens, so a
            // change such as an unlocked role or a treasure count is in place when the screen
            // first reads the profile.
            ready(GameDataMng.UserInfo);
        }
        // The home page gets 1.5 seconds before the click and the opened screen gets 1.5 seconds
        // after it; the lookups and label reads that follow depend on both having run.
        Engine.Run(1.5f);
        Play.Click(button);
        Engine.Run(1.5f);
        // This is the live profile, so setting Gold or Diamond on it changes what the screen's
        // next purchase sees; the tests check what was stored through Play.Saved() instead.
        return GameDataMng.UserInfo;
    }

    /// <summary>The grid row (costume or weapon) whose child of that name shows the sprite.</summary>
    static GameObject Row(string child, string sprite)
    {
        // Only active children of UIGrid are searched. First throws if no visible row has a child
        // of that name whose UISprite shows the sprite, so a missing costume or weapon fails the
        // test at this lookup.
        return Play.Find("UIGrid").transform.Cast<Transform>().Select(t => t.gameObject)
            .First(go => go.activeSelf && go.FindChildByName(child).GetComponent<UISprite>().spriteName == sprite);
    }

    /// <summary>A step of a path through a screen: a costume or weapon row by its sprite, else a name.</summary>
    static void Step(string step)
    {
        // The prefix chooses which child holds the sprite: CostumeSprite for costume rows and Icon
        // for weapon rows. Any other token, including a slash path such as
        // Template_Treasure/ButtonBuy, goes to Play.Click.
        if (step.StartsWith("costume_"))
        {
            Play.Tap(Row("CostumeSprite", step));
        }
        else if (step.StartsWith("weapon_"))
        {
            Play.Tap(Row("Icon", step));
        }
        else
        {
            Play.Click(step);
        }
        // A tenth of a second lets the tap's handler, and any popup it opens, run before the next
        // step or assertion.
        Engine.Run(0.1f);
    }

    [Fact]
    public void RoleScreenUpgradesMaxesAndBuysRolesAndSavesEach()
    {
        UserInfo user = Enter("ButtonRoleInfor");
        Assert.Equal("杰克", Play.Label("roleName"));
        Assert.Equal("1", Play.Label("LabelCurrentLevel"));
        Assert.Equal("3", Play.Label("Prop1/HP"));
        Assert.Equal("50", Play.Label("Prop2/LabelOld"));
        Assert.Equal("60", Play.Label("Prop2/LabelNew"));
        Assert.Equal("500", Play.Label("ButtonUpgrade/Label"));

        // Both balances are taken before spending so the exact costs can be checked: 500 gold for
        // level 1 to 2, then 100 diamonds to jump straight to level 10.
        int gold = user.Gold, diamonds = user.Diamond;
        Play.Click("ButtonUpgrade");
        Assert.Equal(gold - 500, user.Gold);
        // The saved level is read right after the click, which shows that the upgrade is stored at
        // once and not only when the screen is left.
        Assert.Equal(2, Play.Saved().userRoles[0].Level);
        Assert.Equal("2", Play.Label("LabelCurrentLevel"));
        Assert.Equal("800", Play.Label("ButtonUpgrade/Label"));

        Play.Click("ButtonMaxLevel");
        Assert.Equal(diamonds - 100, Play.Saved().Diamond);
        Assert.Equal(10, Play.Saved().userRoles[0].Level);
        Assert.NotNull(Play.Find("SpriteMax"));
        Assert.Null(Play.Find("ButtonUpgrade"));
        Assert.Null(Play.Find("ButtonMaxLevel"));

        // During the switch the old model is still under RolePiot; after 2.5 seconds it is gone
        // and the next role's model sits under PivotOfRole.
        Play.Click("ButtonRight");
        Assert.NotNull(Play.Find("RolePiot/Character_Role1_Costume1000(Clone)"));
        Engine.Run(2.5f);
        Assert.Null(Play.Find("Character_Role1_Costume1000(Clone)"));
        Assert.NotNull(Play.Find("PivotOfRole/Character_Role2_Costume2000(Clone)"));
        Assert.Equal("莉莉", Play.Label("roleName"));
        Assert.NotNull(Play.Find("locked"));
        Assert.Equal("money", Play.Find("Button - RoleBuy/Sprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("6000", Play.Label("Button - RoleBuy/Labelcost"));

        // 6500 minus the 6000 price on the buy button leaves exactly 500, so the check also shows
        // that nothing else was charged.
        user.Gold = 6500;
        Play.Click("Button - RoleBuy");
        Assert.Equal(500, Play.Saved().Gold);
        Assert.True(Play.Saved().userRoles[1].IsUnLock());
        Assert.Equal(1, Play.Saved().userRoles[1].Level);
        Assert.Null(Play.Find("locked"));
        Assert.NotNull(Play.Find("ButtonUpgrade"));
    }

    [Fact]
    public void CostumesPreviewBuyAndSelectAndTheChoiceIsSavedOnLeaving()
    {
        UserInfo user = Enter("ButtonRoleInfor");
        Assert.Equal(2, Play.Find("UIGrid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));

        // Row 1001 is a costume the first role does not yet own; tapping it previews its model
        // under PivotOfRole before any purchase.
        GameObject jungle = Row("CostumeSprite", "costume_1001");
        Play.Tap(jungle);
        Assert.NotNull(Play.Find("PivotOfRole/Character_Role1_Costume1001(Clone)"));
        Assert.Equal("8000解锁", jungle.FindChildByName("Unlock").FindChildWidgetByName<UILabel>("label").text);

        // 8300 minus the 8000 price leaves 300. The purchase also selects the costume and hides
        // its Mask at once.
        user.Gold = 8300;
        Play.Tap(jungle.FindChildByName("Unlock"));
        Assert.Equal(300, Play.Saved().Gold);
        Assert.True(Play.Saved().costumeList[1001]);
        Assert.Equal(1001, Play.Saved().currentSelectCostume);
        Assert.False(jungle.FindChildByName("Mask").activeSelf);

        // Tapping an owned costume updates this role's entry in costumeSelectList (index 0)
        // immediately. currentSelectCostume keeps 1001 until Button - Return is clicked and half a
        // second has run.
        Play.Tap(Row("CostumeSprite", "costume_1000"));
        Assert.Equal(1000, Play.Saved().costumeSelectList[0]);
        Assert.Equal(1001, Play.Saved().currentSelectCostume);
        Play.Click("Button - Return");
        Engine.Run(0.5f);
        Assert.Equal(1000, Play.Saved().currentSelectCostume);
    }

    [Fact]
    public void TyphoonCostumeOnTheRoleScreenLoopsItsEffect()
    {
        // The hook unlocks the second role before the screen opens; ButtonRight then moves to it
        // so its costume 2001 can be tapped.
        Enter("ButtonRoleInfor", u => u.userRoles[1].UnLock());
        Play.Click("ButtonRight");
        Engine.Run(0.5f);
        Play.Tap(Row("CostumeSprite", "costume_2001"));
        // Five seconds of engine time lets the costume effect run on. The effect must still be
        // found under PivotOfRole, and no errors may be logged.
        Engine.Run(5f);
        Assert.NotNull(Play.Find("PivotOfRole").FindChildByPartName("fx_typhoon_UI"));
        Assert.Empty(Debug.Errors);
    }

    [Fact]
    public void ShopBuysUpgradesEquipsAndMaxesAWeaponAndSavesEach()
    {
        UserInfo user = Enter("ButtonShop");
        // The shop shows six active weapon rows and starts with glock12 marked and equipped.
        Assert.Equal(6, Play.Find("UIGrid").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Assert.True(Row("Icon", "weapon_glock12").FindChildByName("Spriteselect").activeSelf);
        Assert.Equal("已装配", Play.Label("LabelEquipment"));

        GameObject mp5 = Row("Icon", "weapon_mp5");
        Play.Tap(mp5);
        Assert.True(mp5.FindChildByName("Spriteselect").activeSelf);
        Assert.False(Row("Icon", "weapon_glock12").FindChildByName("Spriteselect").activeSelf);
        // Stats are shown as pairs such as 12/40; after maxing, the same label reads 40/40.
        Assert.Equal("12/40", Play.Label("Prop2/PropNew"));
        Assert.Equal("8/14", Play.Label("Prop3/PropNew"));
        Assert.Equal("3000", Play.Label("Button - Weapon/Label"));

        // 4000 gold covers the 3000 purchase and the 500 upgrade, leaving 1000 and then 500. 150
        // diamonds minus the 120 max price leaves 30.
        user.Gold = 4000;
        user.Diamond = 150;
        Play.Click("Button - Weapon");
        Assert.Equal(1000, Play.Saved().Gold);
        // Buying mp5 stores it under key 1 of userWeapons at level 1, and the upgrade button then
        // shows the next price, 500.
        Assert.Equal(1, Play.Saved().userWeapons[1].Level);
        Assert.Equal("500", Play.Label("Button - Upgrade/LabelNum"));
        Assert.Equal("装配", Play.Label("LabelEquipment"));

        Play.Click("Button - Upgrade");
        Assert.Equal(500, Play.Saved().Gold);
        Assert.Equal(2, Play.Saved().userWeapons[1].Level);
        Assert.Equal("2", Play.Label("CurrentLevel"));

        // Equipping stores the weapon's key, 1, as MainWeapon, and the label switches back to the
        // equipped text.
        Play.Click("Button - Equipment");
        Assert.Equal(1, Play.Saved().MainWeapon);
        Assert.Equal("已装配", Play.Label("LabelEquipment"));

        Assert.Equal("120", Play.Label("Button - UpgradeMax/Label"));
        Play.Click("Button - UpgradeMax");
        Assert.Equal(30, Play.Saved().Diamond);
        // Max for this weapon is level 15, after which SpriteMax replaces the upgrade button.
        Assert.Equal(15, Play.Saved().userWeapons[1].Level);
        Assert.Equal("40/40", Play.Label("Prop2/PropNew"));
        Assert.NotNull(Play.Find("panel-WeaponUpgrade/SpriteMax"));
        Assert.Null(Play.Find("Button - Upgrade"));
    }

    [Fact]
    public void TreasureSpendsDrawsGrantsAndCountsDownTheDailyOnes()
    {
        // With normalTreasureTimes at 5 before the screen opens, the label starts at five and one
        // draw counts it down to four.
        UserInfo user = Enter("ButtonTreasure", u => u.normalTreasureTimes = 5);
        Assert.Equal("1000", Play.Label("Template_Treasure/Price"));
        Assert.Equal("剩余5次", Play.Label("Template_Treasure/Left"));
        Assert.Equal("剩余0次", Play.Label("Template_Item/Left"));

        int gold = user.Gold, diamonds = user.Diamond, energy = user.AddtionalEnergy;
        Play.Click("Template_Treasure/ButtonBuy");
        Assert.Equal("剩余4次", Play.Label("Template_Treasure/Left"));
        UserInfo saved = Play.Saved();
        Assert.Equal(4, saved.normalTreasureTimes);

        // The popup shows what was drawn, and the profile holds it.
        string icon = Play.Find("mRoot/Spritebg").GetComponent<UISprite>().spriteName;
        // Substring(1) drops the first character of the count label before parsing, which leaves
        // the drawn amount.
        int num = int.Parse(Play.Label("mRoot/LabelNum").Substring(1));
        DrawConfig table = GameDataMng.GameInfo.DrawConfigs[1001];
        // The popup's sprite is mapped back to an item id by image name in ItemConfig. The drawn
        // (item, amount) pair must then sit at one index in both the itemIds and itemNums lists of
        // draw table 1001.
        int item = GameDataMng.GameInfo.ItemConfig.First(i => i.Value.Image == icon).Key;
        Assert.Contains(Enumerable.Range(0, table.itemIds.Count), i => table.itemIds[i] == item && table.itemNums[i] == num);
        // Each currency changes by the drawn amount only when the drawn item is that currency. For
        // example, a draw of 200 gold gives gold - 1000 + 200, while diamonds and energy stay the
        // same.
        Assert.Equal(gold - 1000 + (item == (int)ItemTypeEnum.ITEMSTYPE_GOLD ? num : 0), saved.Gold);
        Assert.Equal(diamonds + (item == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND ? num : 0), saved.Diamond);
        Assert.Equal(energy + (item == (int)ItemTypeEnum.ITEMSTYPE_ENERGY ? num : 0), saved.AddtionalEnergy);

        Play.Click("buttonAll");
        Assert.Null(Play.Find("mRoot"));
    }

    [Fact]
    public void AwesomePackAsksTheStoreAndGrantsOnlyWhenAPurchaseCompletes()
    {
        UserInfo user = Enter("ButtonAwesome");
        Assert.Equal("[00bc04]18[-]元解锁！", Play.Label("ButtonBuyAwesome/Label"));
        Play.Click("ButtonBuyAwesome");
        Engine.Run(0.1f);
        Assert.Equal("是否花费[00bc04]18[-]元解锁大礼包？", Play.Label("Label - Confirm"));
        // Requested records the product ids asked of the store. Counting it before confirming
        // shows that exactly one request, for 10001, was added.
        int asked = StoreHelper.getInstance().Requested.Count;
        Play.Click("Button - Confirm");
        Assert.Equal("10001", StoreHelper.getInstance().Requested.Last());
        Assert.Equal(asked + 1, StoreHelper.getInstance().Requested.Count);
        Engine.Run(0.5f);
        // Confirming only asks the store: half a second later nothing has been granted and the
        // second role is still locked.
        Assert.False(Play.Saved().BoughtAwesome);
        Assert.False(user.userRoles[1].IsUnLock());

        int energy = user.AddtionalEnergy;
        // Calling UpdateAwesome runs the grant. A second later every role is unlocked at level 10,
        // weapons 1 to 4 are at 15, 15, 20 and 20, and key 7 is still absent. Energy has risen by
        // 999 and 99 hand grenades are held.
        UIStateManager.share.UpdateAwesome();
        Engine.Run(1f);
        UserInfo saved = Play.Saved();
        Assert.True(saved.BoughtAwesome);
        Assert.All(saved.userRoles.Values, r => Assert.True(r.IsUnLock() && r.Level == 10));
        Assert.Equal(new[] { 15, 15, 20, 20 }, new[] { 1, 2, 3, 4 }.Select(id => saved.userWeapons[id].Level));
        Assert.False(saved.userWeapons.ContainsKey(7));
        Assert.Equal(energy + 999, saved.AddtionalEnergy);
        Assert.Equal(99, saved.userItems[(int)SkillDB.SkillEnum.Skill_HandGrenade]);
        Assert.Equal("已解锁", Play.Label("ButtonBuyAwesome/Label"));
        // The buy button's collider is disabled, so after unlocking it cannot be pressed again.
        Assert.False(Play.Find("ButtonBuyAwesome").GetComponent<BoxCollider>().enabled);
        Assert.NotNull(Play.Find("FX_haohaohao"));
    }

    /// <summary>Each role has its own price steps (role 0's first two levels: the role screen's test).</summary>
    [Fact]
    public void RoleUpgradePriceGrowsByPriceAddEachLevel()
    {
        Play.Login(Play.NewName());
        // Role 2 at level 9 prices its next step at 5000 gold.
        RoleInfo info = UserInfoUtil.GetOneRoleInfo(2);
        info.Level = 9;
        info.GetUpgradePrice(out int item, out int cost);
        Assert.Equal((int)ItemTypeEnum.ITEMSTYPE_GOLD, item);
        Assert.Equal(5000, cost);
    }

    /// <summary>Level 6 opens weapon 0's second stage; past the top level there is no price.</summary>
    [Theory]
    [InlineData(0, 5, true, 1, 800)]
    [InlineData(0, 10, false, -1, 0)]
    public void WeaponUpgradePriceIsThatOfTheStageHoldingTheNextLevel(int id, int level, bool priced, int item, int price)
    {
        // For weapon 0, level 5 prices the step into level 6 at 800, with item 1. At level 10
        // GetUpgradePrice returns false and sets item to -1 and price to 0.
        WeaponInfo weapon = WeaponInfo.Create(id);
        weapon.Level = level;
        Assert.Equal(priced, weapon.GetUpgradePrice(out int i, out int p));
        Assert.Equal((item, price), (i, p));
    }

    /// <summary>Under action type 2 a weapon with a discount marks its row and sells for it; one without keeps its price.</summary>
    [Theory]
    [InlineData(2, "weapon_mp5", true, "2400")]
    [InlineData(2, "weapon_shotgun", false, "200")]
    public void ShopShowsTheDiscountOfTheActionTypeOnRowAndPrice(int actionType, string weapon, bool hot, string price)
    {
        // actionTypeNum is set before the shop opens. Under type 2, mp5 sells for 2400 against the
        // 3000 seen in the shop test, while shotgun keeps 200.
        Enter("ButtonShop", u => u.actionTypeNum = actionType);

        GameObject row = Row("Icon", weapon);
        Assert.Equal(hot, row.FindChildByName("Spritehot").activeSelf);
        Play.Tap(row);
        Assert.Equal(hot, Play.Find("Spritepromotion") != null);
        Assert.Equal(price, Play.Label("Button - Weapon/Label"));
    }

    [Fact]
    public void LockedRolesAndWeaponsOfferNoPurchase()
    {
        UserInfo user = Enter("ButtonRoleInfor");
        // With 1000 diamonds on hand, the costume refusal below comes from the role check rather
        // than from funds.
        user.Diamond = 1000;
        Play.Click("ButtonLeft");
        Engine.Run(2.5f);
        Assert.Equal("布鲁诺", Play.Label("roleName"));
        Assert.Null(Play.Find("Button - RoleBuy"));
        Assert.Null(Play.Find("ButtonUpgrade"));
        Assert.Null(Play.Find("ButtonMaxLevel"));

        // Its costumes wait for the role.
        Step("costume_3001");
        Step("Unlock");
        Assert.Equal("必须先解锁该角色", Play.Label("Label - Confirm"));
        // The refusal leaves costume 3001 unowned in the live profile.
        Assert.False(user.costumeList[3001]);
        Play.Click("Button - Confirm");

        Play.Click("Button - Return");
        Engine.Run(1.5f);
        Play.Click("ButtonShop");
        Engine.Run(0.5f);
        // m4 shows SpriteMask and LabelExpect in place of a buy button and its stats.
        Step("weapon_m4");
        Assert.Null(Play.Find("Button - Weapon"));
        Assert.NotNull(Play.Find("SpriteMask"));
        Assert.NotNull(Play.Find("LabelExpect"));
        Assert.Null(Play.Find("Prop2"));
    }

    [Theory]
    [InlineData("ButtonRoleInfor", "ButtonUpgrade", "金币不足，是否去购买金币？", "Panel - Charge(Clone)")]
    [InlineData("ButtonRoleInfor", "ButtonMaxLevel", "钻石不足，是否去购买钻石？", "Panel - Charge(Clone)")]
    [InlineData("ButtonRoleInfor", "ButtonRight;Button - RoleBuy", "金币不足，是否去购买金币？", "Panel - Charge(Clone)")]
    [InlineData("ButtonRoleInfor", "costume_1001;Unlock", "金币不足", "Panel - Charge(Clone)")]
    [InlineData("ButtonShop", "weapon_mp5;Button - Weapon", "金币不足，是否去购买金币？", "Panel - Charge(Clone)")]
    [InlineData("ButtonShop", "weapon_g36;Button - Weapon", "钻石不足，是否去购买钻石？", "Panel - Charge(Clone)")]
    [InlineData("ButtonShop", "Button - Upgrade", "金币不足，是否去购买金币？", "Panel - Charge(Clone)")]
    [InlineData("ButtonShop", "Button - UpgradeMax", "钻石不足，是否去购买钻石？", "Panel - Charge(Clone)")]
    [InlineData("ButtonTreasure", "Template_Treasure/ButtonBuy", "金币不足", null)]
    public void PurchaseWithTooLittleMoneyIsRefusedWithAMessage(string screen, string path, string message, string next)
    {
        // The hook gives five treasure draws so the treasure case fails on money and not on the
        // daily count. Gold and diamonds are then zeroed on the live profile.
        UserInfo user = Enter(screen, u => u.normalTreasureTimes = 5);
        user.Gold = 0;
        user.Diamond = 0;
        // A path such as weapon_mp5;Button - Weapon is split on ';'. Every step except the last
        // only navigates, and the last is the purchase being refused.
        string[] steps = path.Split(';');
        foreach (string step in steps.Take(steps.Length - 1))
        {
            Step(step);
        }
        // The profile is saved and its account file read both before and after the refused step,
        // so any change the refusal made in memory would show up as a different second read.
        UserInfoUtil.Save();
        string before = File.ReadAllText(Path.Combine(Play.DataDir, Utility.GetAccountPath(user.Account)));

        Step(steps.Last());
        Assert.Equal(message, Play.Label("Label - Confirm"));
        UserInfoUtil.Save();
        Assert.Equal(before, File.ReadAllText(Path.Combine(Play.DataDir, Utility.GetAccountPath(user.Account))));

        Play.Click("Button - Confirm");
        Engine.Run(0.5f);
        // The treasure case passes null because it has no follow-up panel; in every other case,
        // confirming opens the charge panel.
        if (next != null)
        {
            Assert.NotNull(Play.Find(next));
        }
    }

    [Fact]
    public void CrystalBallCostumeOfAnOwnedRoleSpendsBallsOrLeadsToTheTreasures()
    {
        // The hook unlocks role 2 and selects its base costume 3000 before the screen opens.
        UserInfo user = Enter("ButtonRoleInfor", u =>
        {
            u.userRoles[2].UnLock();
            u.currentSelectCostume = 3000;
        });

        Step("costume_3001");
        Step("Unlock");
        Assert.Equal("水晶球不足", Play.Label("Label - Confirm"));
        Play.Click("Button - Confirm");
        Engine.Run(0.5f);
        // With no crystal balls, confirming the refusal opens the treasure panel.
        Assert.NotNull(Play.Find("Panel - Treasure(Clone)"));

        Play.Click("Button - Return");
        Engine.Run(1.5f);
        // 12 balls minus the price leaves 2, so costume 3001 costs 10. Buying it also records it
        // as role 2's entry in costumeSelectList.
        user.CrystalBall = 12;
        Step("costume_3001");
        Step("Unlock");
        Assert.Equal(2, Play.Saved().CrystalBall);
        Assert.True(Play.Saved().costumeList[3001]);
        Assert.Equal(3001, Play.Saved().costumeSelectList[2]);
    }
}

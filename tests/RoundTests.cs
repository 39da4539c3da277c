/*
 * Plays rounds and car encounters through the game's CharacterManager, NPCManager and PlayState.
 * The first tests enter a round from the menu and step frames. The encounter tests start at the
 * menu, build cars directly with Car, and resolve each meeting with Meet, which moves one car onto
 * another and runs only the mover's Update. They cover absorption by the larger force, the cases
 * where nothing happens, formation sites, pausing, and leaving a round.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using ControlType = CharacterSetting.CharacterControlType;

public class RoundTests
{
    [Fact]
    public void PlayEntersARoundWithTheUserAndNineRivals()
    {
        PlayState round = GameHost.StartRound();

        Character user = round.CpUser;
        Assert.Same(Game.App.DP_Player.Find("Play"), user.ThisTransform.parent);
        Assert.Equal(ControlType.User, user.Setting.ControlType);
        Assert.Equal(user.UID, CharacterManager.PlayerUID);
        Assert.Equal(user.Setting.Attribute.Count, user.SubordinateGroup.UnitCount);
        Assert.Equal(9, round.OtherPlayers.Count);
        // Each rival's top speed is expected to be nine tenths of the user's, and the user's group
        // size to equal its attribute Count.
        Assert.All(round.OtherPlayers, rival => Assert.Equal(user.Setting.Attribute.TopSpeed * 0.9f, rival.Setting.Attribute.TopSpeed, 3));
        Assert.True(GameHost.Panel<UIHUDPanel>(UIHUDPanel.ID).IsShowing && GameHost.Panel<UIHUDPopupPanel>(UIHUDPopupPanel.ID).IsShowing);
        Assert.True(user.CanControl && round.gameRule.IsPlaying);
        Assert.Equal(0.3f, GameObject.Find("Startup").GetComponent<AudioSource>().volume, 3);
    }

    [Fact]
    public void UserSteersByTiltAndRivalsRoamToNPCPoints()
    {
        PlayState round = GameHost.StartRound();
        Vector3 start = round.CpUser.ThisTransform.position;
        Vector3[] rivalsBefore = round.OtherPlayers.ConvertAll(r => r.ThisTransform.position).ToArray();

        // A tilt of 0.3 to the right held for 30 frames should move the user more than one unit
        // along x, while z stays within 0.01.
        Input.acceleration = new Vector3(0.3f, 0, 0);
        GameHost.Step(30);

        Vector3 moved = round.CpUser.ThisTransform.position - start;
        Assert.True(moved.x > 1 && System.Math.Abs(moved.z) < 0.01f);
        int i = round.OtherPlayers.FindIndex(r => r.Leader == null);
        Character rival = round.OtherPlayers[i];
        // Only a rival with no leader is checked: its destination must be one of the NPC points,
        // and it must have moved closer to it.
        Assert.Contains(Game.App.DpNPCs, dp => dp.position == rival.Destination);
        Assert.True(Vector3.Distance(rival.ThisTransform.position, rival.Destination) < Vector3.Distance(rivalsBefore[i], rival.Destination));
    }

    static Character Car(ControlType type, float x, int followers = 0, int assetID = 1001)
    {
        // The setting comes from the car table by asset ID, with its control type overridden. The
        // car is placed at (x, 0, 0.5), started and given its followers, then updated once so that
        // its first Update has run before any meeting.
        CharacterSetting setting = CarCfg.GetPlayerSetting(assetID);
        setting.ControlType = type;
        Character car = CharacterManager.Instance.GetCharacter(CharacterManager.Instance.CreateCharacter(setting));
        car.ThisTransform.position = new Vector3(x, 0, 0.5f);
        car.Play();
        NPCManager.Instance.AppendCharacter(car, followers);
        car.Update();
        return car;
    }

    static void Meet(Character mover, Character other)
    {
        // Only the mover's Update runs, so the meeting is resolved from that car's side.
        mover.ThisTransform.position = other.ThisTransform.position;
        mover.Update();
    }

    [Fact]
    public void LargerForceAbsorbsACarWithoutFollowers()
    {
        GameHost.StartMenu();
        Character big = Car(ControlType.Player, 10.5f, 2, 1002);
        Character npc = Car(ControlType.NPC, 20.5f);

        // The leader with two followers absorbs the NPC, which takes the leader's model and top
        // speed and has its own agent turned off while it follows.
        Meet(npc, big);

        Assert.Same(big, npc.Leader);
        Assert.Equal(2 + 1 + 9, big.SubordinateGroup.UnitCount);
        Assert.Equal("Character/Player/Car_02", npc.Setting.AssetName);
        Assert.Equal(big.Setting.Attribute.TopSpeed, npc.ThisAgent.speed);
        Assert.False(npc.ThisAgent.enabled);

        // Detaching gives the car back the NPC top speed and turns its agent on again.
        big.SubordinateGroup.Detach(npc);
        Assert.Null(npc.Leader);
        Assert.Equal(GlobalSetting.NPCTopSpeed, npc.ThisAgent.speed);
        Assert.True(npc.ThisAgent.enabled);
    }

    [Fact]
    public void EqualForceAndOneGroupDoNothing()
    {
        GameHost.StartMenu();
        Character a = Car(ControlType.Player, 10.5f);
        Character b = Car(ControlType.Player, 20.5f);
        Character leader = Car(ControlType.Player, 30.5f, 1);
        Character follower = leader.SubordinateGroup.Units[0] as Character;
        follower.ThisTransform.position = new Vector3(40.5f, 0, 0.5f);
        follower.Update();

        // Two cars without followers are of equal force, and a follower meeting its own leader is
        // already in that group, so in neither case is anything absorbed.
        Meet(a, b);
        Meet(follower, leader);

        Assert.True(a.Leader == null && b.Leader == null && a.SubordinateGroup.UnitCount == 0);
        Assert.Equal(1, leader.SubordinateGroup.UnitCount);
    }

    [Fact]
    public void UserIsAbsorbedWithItsFollowersButARivalIsNot()
    {
        GameHost.StartMenu();
        Character big = Car(ControlType.Player, 10.5f, 3);
        Character rival = Car(ControlType.Player, 20.5f, 1);
        Character user = Car(ControlType.User, 30.5f, 1);

        // The rival, with one follower against three, is left alone, while the user, with the same
        // single follower, is absorbed and becomes an NPC.
        Meet(rival, big);
        Meet(user, big);

        Assert.Null(rival.Leader);
        Assert.Same(big, user.Leader);
        Assert.Equal(ControlType.NPC, user.Setting.ControlType);
    }

    [Fact]
    public void FormationMovesUnitsOffBlockedSitesAndAddsRings()
    {
        GameHost.StartMenu();
        Character leader = Car(ControlType.Player, 10.5f, 9);
        Assert.All(leader.SubordinateGroup.Units, unit => Assert.NotNull(unit.FormationSite));
        Assert.True(leader.SubordinateGroup.Formation.SiteList.Count > 9);
        float step = leader.SubordinateGroup.Formation.Radius * 2;
        // Sites must sit on distinct points of a lattice whose spacing is twice the formation
        // radius.
        Assert.Distinct(leader.SubordinateGroup.Formation.SiteList.ConvertAll(s => (System.Math.Round(s.X / step), System.Math.Round(s.Y / step))));

        Unit moved = leader.SubordinateGroup.Units[0];
        GroupFormation.SiteData blocked = moved.FormationSite;
        // The grid node under the first unit's site is found by adding the leader's position, x
        // 10.5 and z 0.5, to the site.
        NodeData node = Game.App.CpGridGraph.Get(blocked.X + 10.5f, blocked.Y + 0.5f);
        node.Available = false;
        // One group Update must mark the blocked site unavailable and send the unit to another
        // site whose node is not the blocked one.
        leader.SubordinateGroup.Update();

        Assert.False(blocked.Available);
        Assert.NotSame(blocked, moved.FormationSite);
        Assert.NotSame(node, Game.App.CpGridGraph.Get(moved.Destination.x, moved.Destination.z));
    }

    [Fact]
    public void PauseStopsTheUserTheNPCsAndTheClock()
    {
        PlayState round = GameHost.StartRound();
        Input.acceleration = new Vector3(0.3f, 0, 0);
        // The tilt is set before pausing, so the user would move if the pause let it.
        round.Pause();
        Vector3 at = round.CpUser.ThisTransform.position;
        float time = round.gameRule.PlayTime;
        // A rival with no leader but with followers is picked, so that a moving group is covered
        // as well.
        Character rival = round.OtherPlayers.Find(r => r.Leader == null && r.SubordinateGroup.Units.Count > 0);
        Vector3 rivalAt = rival.ThisTransform.position;

        GameHost.Step(30);

        Assert.Equal(rivalAt, rival.ThisTransform.position);
        Assert.Equal(at, round.CpUser.ThisTransform.position);
        Assert.Equal(time, round.gameRule.PlayTime);
        // The user's first follower must be stopped as well.
        Assert.False(((Character)round.CpUser.SubordinateGroup.Units[0]).IsStart);
    }

    [Fact]
    public void LeavingTheRoundClearsItAndReturnsToTheGarage()
    {
        PlayState round = GameHost.StartRound();
        ((MenuState)Game.App.GetState(MenuState.ID)).SceneName = "Levels/GameLevel-SimpleTown";

        // ChangeState clears the round at once, before any frame is stepped; the main menu and the
        // garage car appear only after four more frames.
        Game.App.ChangeState(MenuState.ID);

        Assert.Equal(0, CharacterManager.PlayerUID);
        Assert.Null(round.CpUser);
        Assert.Empty(round.OtherPlayers);
        Assert.Equal(0, Game.App.DP_NPC.childCount);
        Assert.Equal(0, Game.App.DP_Player.Find("Play").childCount);
        Assert.False(round.gameRule.IsPlaying);

        GameHost.Step(4);
        Assert.True(GameHost.Panel<UIMainMenuPanel>(UIMainMenuPanel.ID).IsShowing);
        Assert.NotNull(((MenuState)Game.App.CurState).CpCharacter);
    }
}

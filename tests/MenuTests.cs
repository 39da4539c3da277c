/*
 * Checks the main menu that the game reaches after startup, and the grid code beneath it.
 * MenuTests start at the menu and check what loading leaves behind, the garage car swap, the
 * archive-driven car attributes, and how graphics and music settings reach the camera effects, the
 * sun and the music source. GridTests build a QuadTree directly and query the level's GridGraph.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class MenuTests
{
    [Fact]
    public void LoadingShowsProgressThenTheMainMenu()
    {
        MenuState menu = GameHost.StartMenu();

        // The loading panel still reads 50% after the menu shows; the counts are the player and
        // NPC drop points and the car archives that the menu builds.
        Assert.Equal("50%", GameHost.Panel<UILoadingPanel>(UILoadingPanel.ID).PanelObj.Find("TX_Progress").GetComponent<Text>().text);
        Assert.Equal(10, Game.App.DpPlayers.Count);
        Assert.Equal(6, Game.App.DpNPCs.Count);
        Assert.NotNull(Game.App.CpGridGraph.Get(0, 0));
        Assert.Equal(GameObject.Find("GameLevel-SimpleTown/Sun").GetComponent<Light>(), RenderSettings.sun);
        Assert.Equal(3, menu.CharacterArchiveObjList.Count);
        Assert.True(App.StartAutoGraphicsQuality);
        Assert.True(GameObject.Find("Startup").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void GarageCarIsCreatedOnceAndShownAgain()
    {
        MenuState menu = GameHost.StartMenu();
        Character first = menu.CpCharacter;
        Transform garage = Game.App.DP_Player.Find("Menu");
        Assert.Same(garage.Find("Cha_" + first.UID), first.ThisTransform);
        Assert.Equal(Game.App.DpPlayers[Game.App.CurrentDpPlayerIndex].position, first.ThisTransform.position);

        int calls = 0;
        // Asset 1002 is not in the garage yet, so its callback comes only after one more frame,
        // and the first car is hidden, not destroyed.
        menu.SwitchCarModel(new CarArchive { AssetID = 1002 }, () => calls++);
        GameHost.Step(1);
        Assert.Equal(1, calls);
        Assert.Equal("Character/Player/Car_02", menu.CpCharacter.Setting.AssetName);
        Assert.False(first.ThisTransform.gameObject.activeSelf);

        // Switching back to the saved archive finds the car already made: the callback runs at
        // once, the first car is shown again, and the garage holds both cars.
        menu.SwitchCarModel(GameHost.Data<CarData>(CarData.ID).Archive, () => calls++);
        Assert.Equal(2, calls);
        Assert.Same(first, menu.CpCharacter);
        Assert.True(first.ThisTransform.gameObject.activeSelf);
        Assert.Equal(2, garage.childCount);
    }

    [Fact]
    public void RefreshCurrentCharacterReadsTheArchiveIndices()
    {
        MenuState menu = GameHost.StartMenu();
        menu.CharacterArchiveObjList[menu.CharacterIndex].CountIndex = 2;
        menu.CharacterArchiveObjList[menu.CharacterIndex].TopSpeedIndex = 1;

        // With count index 2 and top speed index 1, the test expects a count of 7 and a top speed
        // of 9.
        menu.RefreshCurrentCharacter();

        Assert.Equal(7, menu.CpCharacter.Setting.Attribute.Count);
        Assert.Equal(9f, menu.CpCharacter.Setting.Attribute.TopSpeed);
    }

    /// <summary>
    /// Each quality level adds effects: 1 turns on color correction, 2 adds hard shadows, and 3
    /// gives soft shadows with ambient occlusion, antialiasing and bloom; grayscale stays off at
    /// every level.
    /// </summary>
    [Theory]
    [InlineData(0, LightShadows.None, false, false)]
    [InlineData(1, LightShadows.None, true, false)]
    [InlineData(2, LightShadows.Hard, true, false)]
    [InlineData(3, LightShadows.Soft, true, true)]
    public void GraphicsQualitySetsShadowsAndCameraEffects(int quality, LightShadows shadows, bool colorCorrection, bool others)
    {
        MenuState menu = GameHost.StartMenu();

        GameHost.Data<LocalData>(LocalData.ID).RefreshGraphics(quality, false);
        // The settings are stored first and take effect only when OnRefreshGraphic applies them.
        Game.App.OnRefreshGraphic();

        Assert.Equal(shadows, RenderSettings.sun.shadows);
        Assert.Equal(colorCorrection, menu.PlayerCamera.CpColorCorrectionCurves.enabled);
        Assert.Equal(others, menu.PlayerCamera.CpScreenSpaceAmbientOcclusion.enabled);
        Assert.Equal(others, menu.PlayerCamera.CpAntialiasing.enabled);
        Assert.Equal(others, menu.PlayerCamera.CpBloom.enabled);
        Assert.False(menu.PlayerCamera.CpGrayscale.enabled);
    }

    [Fact]
    public void RefreshAudioTakesTheMusicSettings()
    {
        GameHost.StartMenu();

        GameHost.Data<LocalData>(LocalData.ID).RefreshAudioMusic(true, 0.4f);
        Game.App.OnRefreshAudio();

        AudioSource music = GameObject.Find("Startup").GetComponent<AudioSource>();
        Assert.True(music.mute);
        Assert.Equal(0.4f, music.volume);
    }
}

public class GridTests
{
    [Fact]
    public void QuadTreeSearchFindsTheLeafAndEnumeratesEveryNode()
    {
        QuadTree<string> tree = new QuadTree<string>();
        tree.CreateTree(0, 0, 4, 2);
        List<QuadTreeNode<string>> nodes = new List<QuadTreeNode<string>>();
        tree.EnumEvent += nodes.Add;

        tree.EnumTree();

        // A root of half width 4 with leaves of half width 1 gives 1 + 4 + 16 = 21 nodes. The
        // point (3.5, 2.5) lies in the leaf centred at (3, 3), and (0, 0), on a boundary, goes to
        // the leaf at (1, 1).
        Assert.Equal(21, nodes.Count);
        Assert.Equal(new[] { 3f, 3f, 1f }, Leaf(tree.Search(3.5f, 2.5f)));
        Assert.Equal(new[] { -1f, -3f, 1f }, Leaf(tree.Search(-0.5f, -3.9f)));
        Assert.Equal(new[] { 1f, 1f, 1f }, Leaf(tree.Search(0, 0)));

        // Rebuilding with half width 1 and depth 1 replaces the tree: (0.2, -0.7) falls in the
        // leaf centred at (0.5, -0.5), with half width 0.5.
        tree.CreateTree(0, 0, 1, 1);
        Assert.Equal(new[] { 0.5f, -0.5f, 0.5f }, Leaf(tree.Search(0.2f, -0.7f)));
    }

    static float[] Leaf(QuadTreeNode<string> node)
    {
        return new[] { node.X, node.Y, node.halfWidth };
    }

    [Fact]
    public void GridGraphGivesTheCellOrNullOutsideTheLevel()
    {
        GameHost.StartMenu();
        GridGraph grid = Game.App.CpGridGraph;

        // The points (0.2, 0.3) and (1.9, 1.9) share one node, while x = -0.2 falls in another,
        // and x = 64.5 lies outside the level and gives null.
        Assert.Same(grid.Get(0.2f, 0.3f), grid.Get(1.9f, 1.9f));
        Assert.NotSame(grid.Get(0.2f, 0.3f), grid.Get(-0.2f, 0.3f));
        Assert.Null(grid.Get(64.5f, 0));
    }
}

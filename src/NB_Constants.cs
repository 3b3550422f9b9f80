/*
 * Data types for worlds and their levels, plus a static catalog of three worlds: Tutorial with 1
 * level, World_1 with 10 and World_2 with 8. WORLDS is one shared mutable list. Code that changes
 * an entry's isUnlocked, rank or record changes what every later reader of the catalog sees.
 * GetWorld looks a world up by its worldID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WorldEntity
{
    public string displayName;
    public string worldID;
    /// <summary>
    /// Levels are kept in the order they are listed.
    /// </summary>
    public List<LevelEntity> levels;
}

[Serializable]
public class LevelEntity
{
    /// <summary>
    /// Name for the home screen, which may differ from gameDisplayName; the tutorial uses
    /// "TUTORIAL" against "Tutorial".
    /// </summary>
    public string homeDisplayName;
    public string gameDisplayName;
    /// <summary>
    /// Catalog ids end in "_build", and the last World_2 level also contains "boss".
    /// </summary>
    public string levelID;
    /// <summary>
    /// In every non-tutorial entry the thresholds rise from gold to silver to bronze, e.g. 30 &lt;
    /// 40 &lt; 60 for World_1 Gate 1. The tutorial sets all three to 0.
    /// </summary>
    public float goldRank;
    public float silverRank;
    public float bronzeRank;

    /// <summary>
    /// Not set in the catalog, so every entry starts false, with rank and record at 0.
    /// </summary>
    public bool isUnlocked;
    public int rank;
    public float record;

    /// <summary>
    /// Never set in the catalog, so it stays null here.
    /// </summary>
    public string[] levelTileMaps;
}

/// <summary>
/// A struct with only static members, used as a holder for the catalog.
/// </summary>
public struct LevelData
{
    public static List<WorldEntity> WORLDS = new List<WorldEntity>(){
        new WorldEntity() { 
            worldID = "Tutorial",
            displayName = "Lakeside",
            levels = new List<LevelEntity>(){
                new LevelEntity(){
                    // This tutorial level is the only entry in its world.
                    levelID = "Tutorial_01_build",
                    homeDisplayName = "TUTORIAL",
                    gameDisplayName = "Tutorial",
                    goldRank = 0, silverRank = 0, bronzeRank = 0
                }
            }
        },

        new WorldEntity() { 
            worldID = "World_1",
            displayName = "Dustorn Castle",
            levels = new List<LevelEntity>(){
                // world 1
                new LevelEntity() {
                    // Gates 7 and 8 of this world share the same thresholds, 410 / 450 / 490.
                    levelID = "Level1_01_build",
                    homeDisplayName = "Gate 1",
                    gameDisplayName = "Gate 1",
                    goldRank = 30,
                    silverRank = 40,
                    bronzeRank = 60,
                },
                new LevelEntity() {
                    levelID = "Level1_02_build",
                    homeDisplayName = "Gate 2",
                    gameDisplayName = "Gate 2",
                    goldRank = 90,
                    silverRank = 115,
                    bronzeRank = 130
                },

                new LevelEntity() {
                    levelID = "Level1_03_build",
                    homeDisplayName = "Gate 3",
                    gameDisplayName = "Gate 3",
                    goldRank = 60,
                    silverRank = 70,
                    bronzeRank = 80
                },

                new LevelEntity() {
                    levelID = "Level1_04_build",
                    homeDisplayName = "Gate 4",
                    gameDisplayName = "Gate 4",
                    goldRank = 200,
                    silverRank = 230,
                    bronzeRank = 260
                },

                new LevelEntity() {
                    levelID = "Level1_05_build",
                    homeDisplayName = "Gate 5",
                    gameDisplayName = "Gate 5",
                    goldRank = 220,
                    silverRank = 250,
                    bronzeRank = 280
                },

                new LevelEntity() {
                    levelID = "Level1_06_build",
                    homeDisplayName = "Gate 6",
                    gameDisplayName = "Gate 6",
                    goldRank = 270,
                    silverRank = 300,
                    bronzeRank = 330
                },

                new LevelEntity() {
                    levelID = "Level1_07_build",
                    homeDisplayName = "Gate 7",
                    gameDisplayName = "Gate 7",
                    goldRank = 410,
                    silverRank = 450,
                    bronzeRank = 490
                },

                new LevelEntity() {
                    levelID = "Level1_08_build",
                    homeDisplayName = "Gate 8",
                    gameDisplayName = "Gate 8",
                    goldRank = 410,
                    silverRank = 450,
                    bronzeRank = 490
                },

                new LevelEntity() {
                    levelID = "Level1_09_build",
                    homeDisplayName = "Gate 9",
                    gameDisplayName = "Gate 9",
                    goldRank = 500,
                    silverRank = 550,
                    bronzeRank = 600
                },

                new LevelEntity() {
                    levelID = "Level1_10_build",
                    homeDisplayName = "Gate 10",
                    gameDisplayName = "Gate 10",
                    goldRank = 730,
                    silverRank = 800,
                    bronzeRank = 860
                }
            }
        },

        new WorldEntity() { 
            worldID = "World_2",
            displayName = "Bourgh Castle",
            levels = new List<LevelEntity>(){
             // world 2
                new LevelEntity() {
                    // World_2 reuses the display names "Gate 1" to "Gate 8", so levelID is the
                    // unique key.
                    levelID = "Level2_01_build",
                    homeDisplayName = "Gate 1",
                    gameDisplayName = "Gate 1",
                    goldRank = 125,
                    silverRank = 155,
                    bronzeRank = 200
                },

                new LevelEntity() {
                    levelID = "Level2_02_build",
                    homeDisplayName = "Gate 2",
                    gameDisplayName = "Gate 2",
                    goldRank = 410,
                    silverRank = 460,
                    bronzeRank = 500
                },

                new LevelEntity() {
                    levelID = "Level2_03_build",
                    homeDisplayName = "Gate 3",
                    gameDisplayName = "Gate 3",
                    goldRank = 490,
                    silverRank = 550,
                    bronzeRank = 600
                },

                new LevelEntity() {
                    levelID = "Level2_04_build",
                    homeDisplayName = "Gate 4",
                    gameDisplayName = "Gate 4",
                    goldRank = 540,
                    silverRank = 600,
                    bronzeRank = 630
                },

                new LevelEntity() {
                    levelID = "Level2_05_build",
                    homeDisplayName = "Gate 5",
                    gameDisplayName = "Gate 5",
                    goldRank = 490,
                    silverRank = 550,
                    bronzeRank = 600
                },

                new LevelEntity() {
                    levelID = "Level2_06_build",
                    homeDisplayName = "Gate 6",
                    gameDisplayName = "Gate 6",
                    goldRank = 660,
                    silverRank = 700,
                    bronzeRank = 750
                },

                new LevelEntity() {
                    levelID = "Level2_07_build",
                    homeDisplayName = "Gate 7",
                    gameDisplayName = "Gate 7",
                    goldRank = 720,
                    silverRank = 760,
                    bronzeRank = 800
                },

                new LevelEntity() {
                    levelID = "Level2_08_boss_build",
                    homeDisplayName = "Gate 8",
                    gameDisplayName = "Gate 8",
                    goldRank = 460,
                    silverRank = 500,
                    bronzeRank = 530
                }
            }
        }
    };

    /// <summary>
    /// List.Find returns the first world whose id matches exactly (case-sensitive), or null when
    /// none does, so callers must check for null.
    /// </summary>
    public static WorldEntity GetWorld(string worldID)
    {
        return WORLDS.Find(m => m.worldID == worldID);
    }
}

/*
 * Plain property bag for one fish entry: its map, names, type, lock state, kill count and stars.
 */
using System;
using System.Xml.Serialization;

public class FishAssetData
{
    public GlobalDefination.GameMap map { get; set; }
    public String name { get; set; }
    public String spriteName { get; set; }
    public int type { get; set; }
    public bool locked { get; set; }
    public int numKill { get; set; }
    public int starCount { get; set; }
}

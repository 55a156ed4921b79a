using System.Collections.Generic;
using System.Xml.Serialization;
using StoryGameEngineV1;
using Microsoft.Xna.Framework;
namespace StoryMakerWPF
{
  public class ResearchSaveList
  {
    /// <summary>
    /// Starts as an empty list rather than null, so a new instance can be added to at once.
    /// </summary>
    public List<StoryGameEngineV1.PDAPersonBackgroundResearchData> researchList = new List<StoryGameEngineV1.PDAPersonBackgroundResearchData>();
  }

  /// <summary>
  /// Used when saving/loading story board data to keep the sprite
  /// data organized. Useful if we wanted to do some tweening on multiple
  /// sprite objects at the same time (like a fly out menu)
  /// </summary>
  public class ImageGroup
  {
    public string groupLocalName = "";
    public int groupId = 0;
    public string baseTransitionalGroup = "";
    public float offsetTimingValue = 0f;
    public float maxCount = 24f;
    public float currentCount = 0f;
    public Vector2 positionOffset = new Vector2(0, 0);
    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<BaseSpriteData> spriteData = new List<BaseSpriteData>();
  }

  /// <summary>
  /// Designed to hold the data needed to instatiate a
  /// BaseSpriteObject object into the game.This all gets
  /// serialized out by the story board tool.
  /// </summary>
  public class BaseSpriteData
  {
    /// <summary>
    /// Unlike myTextureMapName, this has no initializer and stays null until it is set.
    /// </summary>
    public string baseImageName;
    public int id = 0;
    public Vector2 position = Vector2.Zero;
    public float scale = 1.0f;
    public float rotation = 0.0f;
    /// <summary>
    /// Being a byte keeps opacity within 0 to 255. The default of 255 is fully opaque.
    /// </summary>
    public byte alpha = 255;
    public float order = 0.5f;
    public Vector2 origin = Vector2.Zero;
    public Color myColor = Color.White;
    /// <summary>
    /// A default Rectangle has zero position and zero size.
    /// </summary>
    public Rectangle spriteRect = new Rectangle();
    public string myTextureMapName = "";
    public int currentFrameNumber = 0;
    public int startFrameNumber = 0;
    public int endFrameNumber = 0;
    public int targetFrame = 0;
    public bool isFrameAnimated = false;
    public int pauseCount = 0;
    public int originalPauseCount = 0;
    public bool isDisplayed = true;
    public bool isPingPongRandom = false;
    public bool isLoop = false;
    public bool useMouseToPosition = false;
    public int tempRef = 0;
  }
}

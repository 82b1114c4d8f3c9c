/*
 * Holds the saved settings, ending unlocks and per-level results, and handles its own
 * serialization through ISerializable. GetObjectData writes each field under a string key, and the
 * deserialization constructor reads them back one key at a time. Each read has its own fallback,
 * so a save missing a key still loads with defaults for that field. The two properties summarize
 * the level records.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization;


[Serializable]
public class GameSaveData : ISerializable
{
    public bool isMusicMute = false;
    public bool isSoundFXMute = false;
    public bool isEasyModeOn = false;
    
    public bool isThinEndingUnlocked = false;
    public bool isFatEndingUnlocked = false;
    
    
    public GraphicsSettings graphicSettings = GraphicsSettings.low;
    /// <summary>
    /// Thirty-six slots, each filled with a fresh LevelData by the default constructor.
    /// </summary>
    public LevelData[] levelDatas = new LevelData[36];
    
    #region public
    public GameSaveData()
    {
        for(int i = 0; i < levelDatas.Length; i++)
        {
            levelDatas[i] = new LevelData();
        }
    }
    #endregion
    
    #region public
    /// <summary>
    /// Keys must match the names used in GetObjectData. A missing key throws
    /// SerializationException, which is caught per field so one bad entry does not discard the
    /// rest.
    /// </summary>
    public GameSaveData (SerializationInfo info, StreamingContext ctxt)
    {   
        try{
            // The stored value is unboxed as int and then converted to the enum.
            graphicSettings = (GraphicsSettings) (int)info.GetValue("graphicSettings", typeof(GraphicsSettings));
        }   
        catch (SerializationException)
        {
            graphicSettings = GraphicsSettings.low;
        }
        
        try{
            isMusicMute = (bool) info.GetValue("isMusicMute", typeof(bool));
        }   
        catch (SerializationException)
        {
            isMusicMute = false;
        }
        
        try{
            isSoundFXMute = (bool) info.GetValue("isSoundFXMute", typeof(bool));
        }   
        catch (SerializationException)
        {
            isSoundFXMute = false;
        }
    
        try{
            isEasyModeOn = (bool) info.GetValue("isEasyModeOn", typeof(bool));
        } 
        catch (SerializationException)
        {
            isEasyModeOn = false;
        }    
        
        try{
            isThinEndingUnlocked =(bool) info.GetValue("isThinEndingUnlocked", typeof(bool));
        } 
        catch (SerializationException)
        {
            isThinEndingUnlocked = false;
        }
        
        try{
            isFatEndingUnlocked = (bool) info.GetValue("isFatEndingUnlocked", typeof(bool));
        }
        catch (SerializationException)
        {
            isFatEndingUnlocked = false;
        }
            
        try{
            levelDatas = (LevelData[])info.GetValue("levelDatas", typeof(LevelData[]));
        }
        catch (SerializationException)
        {
            // Falls back to the same 36 fresh records that the default constructor builds.
            levelDatas = new LevelData[36];
            
            for (int i = 0; i < levelDatas.Length; i++)
                levelDatas[i] = new LevelData();
            
            Debug.Log("level data failed to load.  Default values created.");
        }
    }
    #endregion
    
    #region public
    public float Weightloss 
    {
        get
        {
            // Sums weightloss over however many records the array holds, which after loading is
            // whatever length was saved.
            float weightloss = 0;
            for(int i = 0; i < levelDatas.Length; i++)
            {
                weightloss += levelDatas[i].weightloss;   
            }
            return weightloss;
        }
    }
    #endregion
    
    #region public
    public int NumberOfWeightGainedLevels 
    {
        get
        {
            int levels = 0;
            for(int i = 0; i < levelDatas.Length; i++)
            {
                if(levelDatas[i].hasGainedWeight)
                {
                    levels++;
                }
            }
            return levels;
        }
    }
    #endregion
    
    #region public
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        // These key strings must stay identical to the ones read in the deserialization
        // constructor, or that field falls back to its default on load.
        info.AddValue("graphicSettings", graphicSettings);
        info.AddValue("levelDatas", levelDatas);
        info.AddValue("isMusicMute", isMusicMute);
        info.AddValue("isSoundFXMute", isSoundFXMute);
        info.AddValue("isEasyModeOn", isEasyModeOn);

        info.AddValue("isThinEndingUnlocked", isThinEndingUnlocked);
        info.AddValue("isFatEndingUnlocked", isFatEndingUnlocked);
    }
    #endregion
}

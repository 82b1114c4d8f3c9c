/*
 * Per-level save record holding the medal, escape margin, weight change and turbo flag, with
 * custom serialization hooks. GetObjectData writes four named values, and the deserializing
 * constructor reads each in its own try block, so data lacking a key still loads with that field
 * at its default.
 */
using System;
using System.Runtime.Serialization;

[Serializable]
public class LevelData : ISerializable
{
    public Medal medal = Medal.locked;
    public float escapedBy = 0;
    public float weightloss = 0;
    public bool isCompletedInTurboMode = false;

    public LevelData() { }

    public LevelData(SerializationInfo info, StreamingContext ctxt)
    {
        // get the weightloss value if it exists
        try
        {
            this.weightloss = (float)info.GetValue("weightloss", typeof(float));
        }
        catch (SerializationException e)
        {
            this.weightloss = 0.0f;
        }

        // get the escapedBy flag if it exists
        try
        {
            this.escapedBy = (float)info.GetValue("escapedBy", typeof(float));
        }
        catch (SerializationException e)
        {
            this.escapedBy = 0.0f;
        }


        // get the medal flag if it exists
        try
        {
            this.medal = (Medal)(int)info.GetValue("medal", typeof(Medal));
        }
        catch
        {
            this.medal = Medal.locked;
        }

        // get the turbo mode flag if it exists
        try
        {
            this.isCompletedInTurboMode = (bool)info.GetValue("isCompletedInTurboMode", typeof(bool));
        }
        catch
        {
            this.isCompletedInTurboMode = false;
        }
    }

    public bool hasGainedWeight
    {
        get
        {
            // Negative weightloss means weight was gained: -0.5 gives true, while 0 or 2.0 give
            // false.
            return (weightloss < 0.0f) ? true : false;
        }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
    {
        // store all the fields
        info.AddValue("weightloss", this.weightloss);
        info.AddValue("escapedBy", this.escapedBy);
        info.AddValue("medal", this.medal);
        info.AddValue("isCompletedInTurboMode", this.isCompletedInTurboMode);
    }
}

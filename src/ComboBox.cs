/*
 * A serializable combo slot that holds its contents, three sprites hidden from the inspector, and
 * an x and y position.
 */
using System;
using UnityEngine;

[Serializable]
public class ComboBox
{
    public ComboContents contents = ComboContents.empty;
    
    [HideInInspector]
    public UISprite comboBackground;
    [HideInInspector]
    public UISprite comboForeground;
    [HideInInspector]
    public UISprite comboGlow;
    
    public float xPos = 0;
    public float yPos = 0;
    
}

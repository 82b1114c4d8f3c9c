/*
 * A serializable pair of a heading and a text, used as one level summary remark.
 */
using System;

[Serializable]
public class Comment
{
    public string heading;

    public string comment;
}

using System;

namespace CodeBaseUI.Controls
{
    /// <summary>
    /// Attribute used to declare property editor buttons
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomButtonAttribute : Attribute
    {

    }
}

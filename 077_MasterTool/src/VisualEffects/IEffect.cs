using System.Drawing;

namespace MasterTool.VisualEffects
{
    /// <summary>
    /// Specifies a visual effect.
    /// </summary>
    internal interface IEffect
    {
        /// <summary>
        /// Gets the size of the client area.
        /// </summary>
        Size ClientSize { get; }

        /// <summary>
        /// Draws the visual effect.
        /// </summary>
        /// <param name="deltaTime">Time passed since the last update.</param>
        /// <param name="graphics">The graphics using which the drawing is performed.</param>
        void Draw(float deltaTime, Graphics graphics);
    }
}

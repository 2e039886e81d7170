/*
 * Carries a sound file and its text as a fixed pair, and declares the composite event that
 * publishes such a pair.
 */
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// A sound to play and the text it speaks.
    /// </summary>
    public class SoundInfo
    {
        public enum PlayOptions
        {
            Once
        }

        public SoundInfo(SoundFiles sound, string text, PlayOptions options)
        {
            Sound = sound;
            Text = text;
        }

        public SoundFiles Sound { get; }
        public string Text { get; }
    }

    /// <summary>
    /// The payload is SoundInfo, so subscribers get both the sound and its text.
    /// </summary>
    public class SoundRequestEvent : CompositePresentationEvent<SoundInfo>
    {
    }
}

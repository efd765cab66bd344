/*
 * Holds the state for one floating text attached to an entity. Initialise sets every field and
 * zeroes the elapsed time, so one instance can be reused for a new text.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Components.Client.UserInterface.UserInterfaceWidgets;
using LorlaZa.ChompyChompChomp.Framework;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Entity.FloatyText
{
  internal sealed class FloatyTextData
  {
    /// <summary>
    /// Initialise sets this back to zero; nothing in this class advances it.
    /// </summary>
    internal float ElapsedTime;
    internal EntityId EntityId;
    internal float Offset;
    internal Text Text;

    internal void Initialise(EntityId entityId, Text text, float initialOffset)
    {
      EntityId = entityId;
      Offset = initialOffset;
      Text = text;
      ElapsedTime = 0;
    }
  }
}

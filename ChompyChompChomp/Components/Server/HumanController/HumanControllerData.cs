/*
 * Pairs an entity with the input device that drives it. Both fields stay writable, so the device
 * can be replaced after construction.
 */
#region Using Directives

using LorlaZa.ChompyChompChomp.Framework;
using LorlaZa.SandwichFramework.Input;

#endregion

namespace LorlaZa.ChompyChompChomp.Components.Server.HumanController
{
  internal struct HumanControllerData
  {
    internal EntityId EntityId;
    internal InputDevice Input;

    internal HumanControllerData(EntityId entityId, InputDevice input)
    {
      EntityId = entityId;
      Input = input;
    }
  }
}

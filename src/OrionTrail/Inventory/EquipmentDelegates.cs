/*
 * Internal callback signatures that apply an EquipEffect to a table of clamped stat values, to
 * per-target stat results, or to a list of outcome effects; only the mitigation form returns a
 * bool.
 */
using System.Collections.Generic;
using LanleVan.OrionTrail.Game;

namespace LanleVan.OrionTrail.Inventory
{
    internal delegate void EquipmentAttributeAction(EquipEffect effect, Dictionary<StatType, ClampedInt> statDictionary);

    internal delegate bool EquipmentMitigationAction(EquipEffect effect, Dictionary<OutcomeTarget, Dictionary<StatType, int>> results);

    internal delegate void EquipmentOutcomeEffectAction(EquipEffect effect, List<OutcomeEffect> outcomeList);
}

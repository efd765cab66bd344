/*
 * Holds the available rule sets, time-limit then points-limit, and chooses one when a game starts.
 * InitialiseGameRules walks them in that order and takes the first whose IsSelected returns true.
 * So if both match, the time-limit rules win. The chosen rule becomes Current and is initialised
 * before being returned. If none matches, the method throws.
 */
using System;
using System.Collections.Generic;
using LorlaZa.ChompyChompChomp.Components.Scoring;
using LorlaZa.ChompyChompChomp.EntityFactories;
using LorlaZa.ChompyChompChomp.GameRules.Multiplayer;
using LorlaZa.ChompyChompChomp.Settings;
using LorlaZa.SandwichComponents.Graphics2D;
using LorlaZa.SandwichComponents.Text;
using LorlaZa.SandwichFramework.Resources;

namespace LorlaZa.ChompyChompChomp.GameRules {
    internal sealed class GameRulesManager {
        private readonly List<GameRules> rules;

        internal GameRulesManager(ResourcePool resourcePool, ChompyChompChompSettings settings, Graphics2DComponent graphics, TextComponent text, ScoringComponent scoring, ChompyFactory chompyFactory) {
            // Load all the game rules
            List<GameRules> newRules = new List<GameRules>();

            newRules.Add(new TimeLimitGameRules(resourcePool, settings, graphics, text, scoring, chompyFactory));
            newRules.Add(new PointsLimitGameRules(resourcePool, settings, graphics, text, scoring, chompyFactory));
            rules = newRules;
        }

        /// <summary>
        /// Null until InitialiseGameRules first succeeds. A later call that throws leaves the
        /// previous rule in place.
        /// </summary>
        internal GameRules Current { get; private set; }

        internal GameRules InitialiseGameRules() {
            foreach (GameRules rule in rules) {
                if (rule.IsSelected()) {
                    Current = rule;
                    rule.Initialise();
                    return rule;
                }
            }
            throw new InvalidOperationException("No game rule matches the current settings");
        }
    }
}

/*
 * A tk2d UI item that runs, on press and release, an action looked up by its ConfigurationAlias in
 * a static registry shared by all instances. It passes itself, with true for down and false for
 * up.
 */
using System;
using System.Collections.Generic;

namespace peldador.tk2d
{
    public class UIItemWithEffects : tk2dUIItem
    {
        private static Dictionary<string, Action<tk2dUIItem, bool>> sEffectsConfigurations = new Dictionary<string, Action<tk2dUIItem, bool>>();        

        public string ConfigurationAlias = string.Empty;

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the alias is already registered.
        /// </summary>
        public static void AddConfiguration(string alias, Action<tk2dUIItem, bool> configuration)
        {
            sEffectsConfigurations.Add(alias, configuration);
        }

        /// <summary>
        /// Subclasses that override Awake or OnDestroy need to call the base, so the handlers are
        /// added and removed in pairs.
        /// </summary>
        protected virtual void Awake()
        {
            this.OnDown += this.UIItemWithEffects_OnDown;
            this.OnUp += this.UIItemWithEffects_OnUp;
        }

        protected virtual void OnDestroy()
        {
            this.OnDown -= this.UIItemWithEffects_OnDown;
            this.OnUp -= this.UIItemWithEffects_OnUp;
        }

        private void UIItemWithEffects_OnUp()
        {
            GetConfiguration(this.ConfigurationAlias)(this, false);
        }

        private void UIItemWithEffects_OnDown()
        {
            GetConfiguration(this.ConfigurationAlias)(this, true);
        }

        private static Action<tk2dUIItem, bool> GetConfiguration(string alias)
        {
            // Throws KeyNotFoundException when the alias was never registered, so configurations
            // must be added before the item is pressed.
            return sEffectsConfigurations[alias];
        }
    }
}

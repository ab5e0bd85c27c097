/*
 * Describes one toolbar menu entry tied to a plugin: its title, plugin file and class names, an
 * integer tag and the kind of parameter it takes.
 */
namespace Cloud.Public.Entity
{
    public class FormToolMenusEntity
    {
        public string MenuTitle
        {
            get; set;
        }
        public string PluginFileName
        {
            get; set;
        }
        public string PluginClassName
        {
            get; set;
        }
        public int MenuTag
        {
            get; set;
        }
        public ToolMenusParamType MenuParamType
        {
            get; set;
        }
        public FormToolMenusEntity() { }
        /// <summary>
        /// Fills all five properties; the parameterless constructor leaves the strings null and
        /// MenuTag 0.
        /// </summary>
        public FormToolMenusEntity(int menuTag, string menuTitle, string pluginFileName, string pluginClassName, ToolMenusParamType menuParamType)
        {
            MenuTag = menuTag;
            MenuTitle = menuTitle;
            PluginFileName = pluginFileName;
            PluginClassName = pluginClassName;
            MenuParamType = menuParamType;
        }
    }
}

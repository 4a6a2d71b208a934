using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
  public partial class CRevBcfManagerDialogData
  {
    /// <summary>
    /// Saves the user's topic types and statuses in the document settings, one entry per item
    /// under the setting name followed by the item's index.
    /// </summary>
    public void saveSettingsExtensibleStorage( Document doc )
    {
      CRevElementSettings settings = CRevDocument.get( doc ).settings;
      saveList( settings, CRevSettingNames.BcfTopicTypes, m_topicTypes );
      saveList( settings, CRevSettingNames.BcfTopicStatus, m_topicStatus );
      settings.save( "BCF settings" );
    }

    private static void saveList( CRevElementSettings settings, string name, List<string> items )
    {
      if ( items == null )
        return;
      for ( int i = 0; i < items.Count; i++ )
        settings.setValue( name + i, items[i] );
    }
  }
}

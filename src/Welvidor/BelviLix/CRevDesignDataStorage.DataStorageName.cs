using System;

namespace Welvidor.BelviLix
{
  public static partial class CRevDesignDataStorage
  {
    /// <summary>
    /// The name of the DataStorage that keeps a design data table: the design data storage name
    /// and the table. Throws for the tables kept by their own storage managers (gas types, fluid
    /// types, gas diversities, balancing methods).
    /// </summary>
    public static string dataStorageName(CMrvProject.designDataTableId ddtId)
    {
      switch (ddtId)
      {
        case CMrvProject.designDataTableId.pipeGasTypeDesignDataTable:
        case CMrvProject.designDataTableId.pipeFluidTypeDesignDataTable:
        case CMrvProject.designDataTableId.pipeGasDiversityDesignDataTable:
        case CMrvProject.designDataTableId.ductBalancingDesignDataTable:
        case CMrvProject.designDataTableId.pipeBalancingDesignDataTable:
          throw new ArgumentOutOfRangeException(nameof(ddtId), ddtId, "Design data table kept by its own storage manager.");
        default:
          return CRevSettingNames.DesignDataStorage + "_" + ddtId;
      }
    }
  }
}

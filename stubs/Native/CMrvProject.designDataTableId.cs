// Stand-in for the native engine's CMrvProject::designDataTableId (enum), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvProject
{
    public enum designDataTableId
    {
        ductBalancingDesignDataTable = 0,
        ductNetworkDesignDataTable = 1,
        ductSizingDesignDataTable = 2,
        objectStateTable = 3,
        pipeBalancingDesignDataTable = 4,
        pipeFluidTypeDesignDataTable = 5,
        pipeGasDiversityDesignDataTable = 6,
        pipeGasTypeDesignDataTable = 7,
        pipeNetworkDesignDataTable = 8,
        pipeSizingDesignDataTable = 9,
        sewerNetworkDesignDataTable = 10,
        sewerSizingDesignDataTable = 11,
    }
}

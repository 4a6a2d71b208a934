// Stand-in for the native engine's CrtDeviceType (enum), which the add-in's C++/CLI code reaches; no engine here.

public enum CrtDeviceType
{
    Shunt = (int)CQpd.partClassId.PC_SHUNT, // cast to partClassId where CRevPipeWorkNew names PC_SHUNT
    Substation = (int)CQpd.partClassId.PCI_HSWSTAT, // compared with PartTypeQpd; CRevSubstation is PCI_HSWSTAT
}

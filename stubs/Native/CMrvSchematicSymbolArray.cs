// Stand-in for the native engine's CMrvSchematicSymbolArray (struct), which the add-in's C++/CLI code reaches; no engine here.

public unsafe partial struct CMrvSchematicSymbolArray
{
    public int count;
    public void** items;
}

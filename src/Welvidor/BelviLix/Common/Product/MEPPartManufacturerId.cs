/*
 * Assigns manufacturer ids spaced ten apart, with NONE set to minus one.
 */
namespace Welvidor.BelviLix.Common.Product
{
    public enum MEPPartManufacturerId
    {
        NONE = -1,
        MCGENERIC = 100,
        MCDINSTANDARD = 110,
        LINDAB = 120,
        FLÄKT = 130,     
    };

}

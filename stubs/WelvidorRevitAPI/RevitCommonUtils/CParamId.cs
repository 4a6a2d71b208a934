// Replaces the maker's Revit helper library (Welvidor.RevitCommonUtils): ids of family parameters, found on an element by their name.
namespace Welvidor.RevitCommonUtils;

/// <summary>Ids of family parameters; an element's parameter is found by the id's name.</summary>
public enum CParamId
{
	BELVILIX_PRODUCT_ID = 1,
	MAGI_PRODUCT_ID = 2,
	MAGI_PROD_PT_ID = 3,
	MagiClassification = 4,
	PartTypeQpd = 5,
	PipingPressureRise = 6,
	ProductId = 7,
	RefStruct_iPartClass = 8,
	rrisid_QpdManufacturerType = 9,
}

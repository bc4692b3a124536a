/*
 * Declares two two-valued enums; in each, the first member is 0 and therefore the default value.
 */
namespace TaxCalcTool
{
    enum 別表の有無
    {
        別表の提出なし,
        別表の提出あり,
    }
    enum 旧税率の有無
    {
        旧税率データなし,
        旧税率データあり,
    }
}

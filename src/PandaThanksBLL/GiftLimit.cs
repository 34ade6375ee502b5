/*
 * Gift limit codes kept as named integer constants.
 */
namespace PandaThanksBLL
{
    public class GiftLimit
    {
        /// <summary>
        /// Const values are copied into calling code, so changing one requires recompiling its
        /// callers.
        /// </summary>
        public const int NONE = 0;    //无
        public const int LONGZHU_FLOWER = 31;     //龙珠鲜花
    }
}

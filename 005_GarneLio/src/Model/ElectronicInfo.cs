/*
 * Holds fixed electronic-tag strings for several inverter, rectifier and HCU types as public
 * constants, with no logic beyond the literals.
 */
namespace GarneLio.Model
{
    public class ElectronicInfo
    {
        /// <summary>
        /// These are const, so each value is compiled into every assembly that uses it, and
        /// changing one means rebuilding those assemblies.
        /// </summary>
        public const string MD880_mini_INV_Electronic = "0001001701060001FFFFFFFF00190001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        public const string MD880_INV_Electronic = "0001001701050001FFFFFFFF00190001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        public const string HECU_DCDC_Rectifier = "0001001701050001FFFFFFFF00190006FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        //新型 HCU 代码
        public const string HCU_Type_DCDC = "00010017010C0001FFFFFFFF00210006FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        //全新 HCU 重新定义的电子标签
        public const string HCU_Type_DCDC_E0 = "00010017010F0001FFFFFFFF01410006FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        public const string MD880_377_INV_Electronic = "0001001701070001FFFFFFFF00210001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        //370新型电子标签
        public const string MD880_Type_INV_Electronic = "00010017010C0001FFFFFFFF00210001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        //重新定义370电子标签
        public const string MD880_Type_INV_Electronic_E0 = "00010017010F0001FFFFFFFF01410001FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
        //新型 MD520 代码
        public const string MD520_Type_INV_Electronic = "0001000B011A0001FFFFFFFF01410000";
        public const string MD600_Type_INV_Electronic = "000100200101FFFFFFFFFFFF01430001";
    }
}

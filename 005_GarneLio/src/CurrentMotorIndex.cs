/*
 * Process-wide holder, created once and eagerly, for the selected motor and channel texts; both
 * start empty and BottomBar reads and writes them.
 */
namespace GarneLio
{
    public sealed class CurrentMotorIndex
    {
        private static readonly CurrentMotorIndex Instance=new CurrentMotorIndex();

        private CurrentMotorIndex()
        {
            MotorItem = string.Empty;
            ChannelItem = string.Empty;
        }

        public static CurrentMotorIndex GetInstance()
        {
            return Instance;
        }

        public string MotorItem { get; set; }

        public string ChannelItem { get; set; }
    }
}

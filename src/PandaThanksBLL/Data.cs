/*
 * Holds one line the thanks window may show: sender, gift, count, display text, receive or
 * first-shown time, and repeat count. The constructor sets sendTime to now and multi to 1.
 */
namespace PandaThanksBLL
{
    public class Data
    {
        public Data()
        {
            userName = "";
            giftName = "";
            giftNumber = 0;
            sendTime = Common.Common.GetTimeStamp();
            showString = "";
            isShowed = false;
            extraCheck = "";
            multi = 1;
        }
        public string userName; //赠送礼物者的用户名
        public string giftName; //礼物的名字
        public int giftNumber;  //礼物-赠送的个数
        public long sendTime;    //赠送礼物的时间,时间戳(当前为接受到数据包的时间，而不是赠送者的账号发送的时间)
        public string showString;   //最后用于显示的字符串
        public bool isShowed;   // 是否已经显示过了，修改时间戳为当前时间
        public string extraCheck; // 附加的检查主键，例如: 斗鱼鱼翅倍数
        public int multi;  // 倍数
    }
}

/*
 * Drives a speech device through the native dsbdll function. VoiceInterFace.Voice maps a showType
 * number to one Voice method. Each method resets the object with init, sets InData to one or more
 * command strings, and calls SayVoice once per string, in order. InData turns text into bytes with
 * Encoding.Default, and SayVoice passes those bytes and the port number to dsbdll. Amounts arrive
 * as strings, are parsed as decimal, and are re-formatted with two decimals before a trailing
 * letter is added.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
namespace Voice
{
    public class VoiceInterFace
    {
        /// <summary>
        /// 语音功能接口
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="inputs">输入内容</param>
        public static void Voice(int type, string inputs)
        {
            // A new Voice is built on every call, so no port or buffer state carries over between
            // calls; decimal.Parse in the cases below uses the current culture and throws on input
            // that is not a number.
            Voice voice = new Voice();
            switch (type)
            {
                //启机
                case (int)showType.iniStr: voice.StartMech(inputs); break;
                //显示余额
                case (int)showType.iniShow: voice.ShowCard(inputs); break;
                //显示姓名
                case (int)showType.iniName: voice.ShowName(inputs); break;
                //正在刊印
                case (int)showType.Speak: voice.Speak(); break;
                //一笔转入
                case (int)showType.InMoney: voice.InMoney(decimal.Parse(inputs)); break;
                //一笔转出
                case (int)showType.ToMoney: voice.ToMoney(decimal.Parse(inputs)); break;
                //明细账平衡
                case (int)showType.Equal: voice.Equal(); break;
                //明细账不平
                case (int)showType.NotEqual: voice.NotEqual(decimal.Parse(inputs)); break;
                //谢谢惠顾
                case (int)showType.Thanks: voice.Thanks(); break;
                //请确认
                case (int)showType.ShowId: voice.ShowId(); break;
                //当余额
                case (int)showType.Balance: voice.Balance(decimal.Parse(inputs)); break;
                //暂停
                case (int)showType.Pause: voice.Pause(); break;
                // An unknown type number does nothing and sends nothing to the device.
                default: break;
            }
        }
    }
    /// <summary>
    /// 语音功能操作类
    /// </summary>
    public class Voice
    {
        private int _PortNo;			//语音装置连接的串口号
        /// <summary>
        /// Holds the exact bytes given to dsbdll; each set of InData replaces this array with the
        /// encoded text, so its length then follows the text rather than the first allocation.
        /// </summary>
        private byte[] _InData;		    //须做合成的文字
        /// <param name="portNo">语音装置连接的串口</param>
        /// <param name="inStr">须做合成的文字</param>
        [DllImport("ckynth.dll", CharSet = CharSet.Auto, SetLastError = true, CallingConvention = CallingConvention.StdCall, BestFitMapping = true)]
        private static extern int dsbdll(int portNo, [MarshalAs(UnmanagedType.LPArray)] byte[] inStr);

        public Voice()
        {
            init();
        }

        /// <summary>
        /// Called at the start of every speaking method, so the port goes back to 1 each time, and
        /// a value set through PortNo before calling them is not what gets used.
        /// </summary>
        private void init()
        {
            _PortNo = 1;
            _InData = new byte[40000];
        }

        public int PortNo
        {
            get
            {
                return _PortNo;
            }
            set
            {
                _PortNo = value;
            }
        }

        public String InData
        {
            get
            {
                // Decodes the whole current byte array with the same default encoding the setter
                // uses.
                return System.Text.Encoding.Default.GetString(_InData);
            }
            set
            {
                // Encoding.Default depends on the platform, so the bytes sent for non-ASCII text,
                // such as the text in Balance, vary with it.
                _InData = System.Text.Encoding.Default.GetBytes(value);
            }
        }
        public void SayVoice()
        {
            // Sends the current bytes in a single call; methods that need several strings set
            // InData and call this once for each string.
            dsbdll(_PortNo, _InData);
        }
        /// <summary>
        /// 启机
        /// </summary>
        /// <param name="iniStr">临柜交易号</param>
        public void StartMech(string iniStr)
        {
            init();
            // The three strings go out as three separate calls in this order, and the trade number
            // is wrapped in '#' characters.
            InData = "F";
            SayVoice();
            InData = "$2";
            SayVoice();
            InData = "#" + iniStr + "#";
            SayVoice();
        }
        /// <summary>
        /// 显示余额
        /// </summary>
        /// <param name="iniShow">余额</param>
        public void ShowCard(string iniShow)
        {
            init();
            InData = "$1";
            SayVoice();
            InData = "#" + iniShow + "#";
            SayVoice();
        }
        /// <summary>
        /// 显示姓名
        /// </summary>
        /// <param name="iniName">姓名</param>
        public void ShowName(string iniName)
        {
            init();
            InData = "$1";
            SayVoice();
            InData = "#" + iniName + "#";
            SayVoice();
            InData = "x";
            SayVoice();
        }
        /// <summary>
        /// 正在刊印
        /// </summary>
        public void Speak()
        {
            init();
            InData = "W";
            SayVoice();
        }
        /// <summary>
        /// 转入金额，请表示为decimal类型
        /// </summary>
        /// <param name="money">金额</param>
        public void InMoney(decimal money)
        {
            init();
            // For example, 12.5 becomes "12.50J"; the decimal separator follows the current
            // culture.
            InData = money.ToString("0.00") + "J";
            SayVoice();
        }
        /// <summary>
        /// 转出金额，请表示为decimal类型
        /// </summary>
        /// <param name="money">金额</param>
        public void ToMoney(decimal money)
        {
            init();
            InData = money.ToString("0.00") + "Y";
            SayVoice();
        }
        /// <summary>
        /// 明细账平衡
        /// </summary>
        public void Equal()
        {
            init();
            InData = "X";
            SayVoice();
        }
        /// <summary>
        /// 明细账不平
        /// </summary>
        public void NotEqual(decimal money)
        {
            init();
            // Uses the same two-decimal form as InMoney, followed by a different trailing letter.
            InData = money.ToString("0.00") + "Z";
            SayVoice();
        }
        /// <summary>
        /// 谢谢惠顾
        /// </summary>
        public void Thanks()
        {
            init();
            InData = "D";
            SayVoice();
        }
        /// <summary>
        /// 请确认
        /// </summary>
        public void ShowId()
        {
            init();
            InData = "c";
            SayVoice();
        }
        /// <summary>
        /// 当年账户结余
        /// </summary>
        public void Balance(decimal money)
        {
            init();
            InData = "$2";
            SayVoice();
            // Plain text sent between the two coded strings, encoded by the InData setter like the
            // others.
            InData = "当年账户结余";
            SayVoice();
            InData = money.ToString("0.00") + "H";
            SayVoice();
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {
            init();
            InData = "F";
            SayVoice();
            InData = "w";
            SayVoice();
        }
    }
    /// <summary>
    /// These values match the case labels in VoiceInterFace.Voice, and the numbers are what callers
    /// pass as its type argument.
    /// </summary>
    public enum showType
    {
        iniStr = 1,
        iniShow = 2,
        iniName = 3,
        Speak = 4,
        InMoney = 5,
        ToMoney = 6,
        Equal = 7,
        NotEqual = 8,
        Thanks = 9,
        ShowId = 10,
        Balance = 11,
        Pause = 12
    }
}

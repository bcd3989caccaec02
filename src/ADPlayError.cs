/*
 * Carries an ad playback failure as a numeric code and a description; instances come both from the
 * Unity-side checks and from error objects the Android SDK returns.
 */
namespace Alvezo.Advertisements
{
    public class ADPlayError
    {
        private string desc;
        private int errorCode;

        public ADPlayError(int errorCode, string desc)
        {
            this.errorCode = errorCode;
            this.desc = desc;
        }

        /// <summary>
        /// 获取错误嗎
        /// 和平台错误嗎一致
        /// </summary>
        /// <returns></returns>
        public int getErrorCode()
        {
            return this.errorCode;
        }

        /// <summary>
        /// 错误描述
        /// </summary>
        /// <returns></returns>
        public string getDesc()
        {
            return this.desc;
        }

        public string toString()
        {
            // Writes the code in square brackets followed directly by the description; for
            // example, code 101 with desc "x" gives "[101]x".
            return "[" + this.errorCode + "]" + this.desc;
        }
    }
}

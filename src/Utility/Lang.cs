/*
 * Translates the program's Chinese texts to English through a fixed table whenever the UI
 * culture's language is not Chinese. A text missing from the table is returned unchanged in either
 * case. Nation is derived from CurrentUICulture on every call, so a culture change affects later
 * Tr calls but not texts already shown.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Utility
{
    /// <summary>
    /// Visible texts are written in Chinese; under any other UI culture they are shown in English.
    /// </summary>
    public static class Lang
    {
        /// <summary>
        /// Keys must equal the text passed to Tr character for character, full-width punctuation
        /// included, or the text stays Chinese. A duplicate key makes the initializer's Add throw
        /// when Lang is first used.
        /// </summary>
        private static readonly Dictionary<string, string> English = new Dictionary<string, string>
        {
            {"提示", "Information"},
            {"错误", "Error"},
            {"处于报警、使能或POT/NOT状态，无法开始整定", "The servo is alarmed, enabled or at POT/NOT; tuning cannot start"},
            {"有指令整定需要将控制模式设置为", "Tuning with command needs the control mode set to"},
            {"位置控制模式，请手动设置！！！", "position control; please set it by hand!"},
            {"当前控制模式无法进行有指令整定，", "Tuning with command is not possible in this control mode;"},
            {"将退出自整定功能。", "auto tuning will quit."},
            {"当前使能设定状态无法进行有指令整定，", "Tuning with command is not possible with this enable setting;"},
            {"请手动更改使能方式。", "please change the enable mode by hand."},
            {"当前处于软件使能模式，", "The servo is in software enable mode."},
            {"是否开启使能？", "Enable it?"},
            {"请先使能，再点击确定！", "Enable the servo first, then click OK!"},
            {"请手动还原控制模式", "Please restore the control mode by hand"},
            {"请手动还原使能设定", "Please restore the enable setting by hand"},
            {"无指令整定", "Without command"},
            {"有指令整定", "With command"},
            {"位置A", "Position A"},
            {"位置B", "Position B"},
            {"读取当前位置", "Current position"},
            {"点动速度", "Jog speed"},
            {"正转", "Forward"},
            {"反转", "Reverse"},
            {"整定速度", "Tuning speed"},
            {"加速度", "Acceleration"},
            {"由上位机发送指令使轴运动，开始整定后请发送运动指令。",
                "The upper controller moves the axis: send the motion command once tuning has started."},
            {"刚性等级", "Rigidity level"},
            {"整定模式", "Tuning mode"},
            {"以默认参数进行整定", "Tune from the default parameters"},
            {"惯量比", "Inertia ratio"},
            {"设置", "Set"},
            {"项目", "Item"},
            {"状态", "Status"},
            {"整定后的参数", "Tuned parameter"},
            {"数值", "Value"},
            {"开始", "Start"},
            {"停止", "Stop"},
            {"关闭", "Close"},
            {"位置A和位置B必须为整数", "Position A and position B must be whole numbers"},
            {"行程超出限位范围", "The travel is beyond the stroke limit"},
            {"进入整定模式失败", "The drive did not enter the tuning mode"},
            {"伺服使能失败", "The servo could not be enabled"},
            {"正在整定……", "Tuning…"},
            {"整定完成", "Tuning complete"},
            {"参数调整", "Adjusting"},
            {"参数监控", "Monitoring"},
            {"监控", "Monitor"},
            {"调整", "Adjust"},
            {"结束调整", "End adjusting"},
            {"速度(r/min)", "Speed (r/min)"},
            {"转矩(0.1%)", "Torque (0.1 %)"},
            {"位置偏差", "Position deviation"},
            {"读取默认整定参数", "Reading default tuning parameters"},
            {"参数表已更新", "Parameter table updated"}
        };

        public static string Nation
        {
            // Every Chinese culture, zh-CN or zh-TW alike, has the two-letter name "zh" and maps
            // to zh-CHS.
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? "zh-CHS" : "en"; }
        }

        public static string Tr(string text)
        {
            string english;
            // Under en-US, Tr("调整") gives "Adjust" and an unknown text comes back as given. Under
            // zh-CN the table is not consulted and "调整" is returned.
            return Nation != "zh-CHS" && English.TryGetValue(text, out english) ? english : text;
        }
    }
}

/*
 * Runs a popup color picker in which the hue slider, the drag handle's anchored position scaled by
 * Xmax and Ymax for saturation and value, and the alpha slider together define the color. Start
 * wires every control, publishes the instance through Picker and hides the window; SetOn later
 * shows it and loads a color. Slider and handle changes flow through UpdateColorByHSV into m_Color
 * and then OnColorUpdate, which rewrites the hex field, while text typed into the field is
 * filtered on each change and parsed on end edit into SetColor. SubmitColor instead marks m_Color
 * dirty so that Update applies it through SetColor.
 */
using System;
using System.Text.RegularExpressions;
using TalbevikCor.WindowsForm;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Evravel
{
    /// <summary>
    /// 取色器
    /// </summary>
    public class ColorPicker : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Its rendering material receives the hue as _Hue whenever the hue slider moves.
        /// </summary>
        [SerializeField] private Graphic svImage = null;
        [SerializeField] private Slider hue = null;
        [SerializeField] private Slider alpha = null;
        [SerializeField] private InputField HexInputField = null;
        [SerializeField] private ColorPickerDragHandle Handle = null;
        [SerializeField] private Graphic ColorDisplay = null;
        [SerializeField] private Button TakeAnSnap = null;
        [SerializeField] private Button CloseButton = null;
        [SerializeField] private UserDetectable PickerBody;

        /// <summary>
        /// Set in Start and cleared in OnDestroy, so it stays null until the picker's first Start
        /// has run.
        /// </summary>
        internal static ColorPicker Picker
        {
            get;
            private set;
        }

        public byte[] SnapData
        {
            get;
            private set;
        }
        /// <summary>
        /// Xmax and Ymax are the handle positions meaning full saturation and full value; with Xmax
        /// 200, an anchored x of 50 gives saturation 0.25.
        /// </summary>
        public float Xmax;
        public float Ymax;

        Vector2 ColorPointerPosition;

        bool m_lock_event;

        /// <summary>
        /// Listeners are attached before SetOff hides the object, so the picker starts hidden but
        /// fully wired.
        /// </summary>
        void Start()
        {
            hue.onValueChanged.AddListener(OnHUEChanged);
            alpha.onValueChanged.AddListener(OnAlphaValueChanged);
            HexInputField.onValueChanged.AddListener(ValidateHexString);
            HexInputField.onEndEdit.AddListener(SubmitHexColorString);
            Handle.PointerPositionChanged.AddListener(OnPointerPositionChanged);
            TakeAnSnap.onClick.AddListener(StartTakingAnSnap);
            CloseButton.onClick.AddListener(SetOff);

            Picker = this;

            ResetPosition();
            SetOff();
        }

        private void ResetPosition()
        {
            // The first child is the visible window, and its anchored position is what moves, not
            // this object's.
            RectTransform rtrans = ((RectTransform)transform.GetChild(0));
            rtrans.anchoredPosition = new Vector2(800, 600);
        }

        void Update()
        {
            DirtyCheckColor();
        }

        private void OnDestroy()
        {
            Picker = null;
        }

        internal string GetColorString()
        {
            return HexInputField.text;
        }

        public static string GetColorHexString(Color color)
        {
            return string.Format("#{0}", GetRGBHexString(color));
        }

        /// <summary>
        /// 将窗口移动到指定坐标
        /// </summary>
        /// <param name="screenposition"></param>
        internal void ApplyTargetPosition(Vector2 screenposition)
        {
            RectTransform rtrans = ((RectTransform)transform.GetChild(0));
            rtrans.anchoredPosition = screenposition;
        }

        /// <summary>
        /// 将窗口移动到目标坐标
        /// </summary>
        /// <param name="target"></param>
        internal void ApplyTargetPosition(Transform target, int offsetx = 20, int offsety = -60)
        {
            // Converts the target's world position to screen space with its parent canvas's
            // camera, then subtracts the offset; with the defaults (20, -60) the point moves 20
            // left and 60 up, and is then used directly as the anchored position.
            Vector2 screenpoint = RectTransformUtility.WorldToScreenPoint(target.GetComponentInParent<Canvas>().worldCamera, target.position);
            ApplyTargetPosition(screenpoint - new Vector2(offsetx, offsety));
        }

        /// <summary>
        /// m_isColorDataDirty marks m_Color as waiting to be pushed into the controls on the next
        /// Update.
        /// </summary>
        bool m_isColorDataDirty;
        Color m_Color;

        /// <summary>
        /// 数据状态检查
        /// </summary>
        private void DirtyCheckColor()
        {
            if (!m_isColorDataDirty)
            {
                return;
            }
            // The flag is cleared before SetColor, so one pending color is applied once.
            m_isColorDataDirty = false;

            SetColor(m_Color);
        }

        /// <summary>
        /// Recomputes the color from the controls instead of returning m_Color; e.g. hue 0 with the
        /// handle at (Xmax, Ymax) gives saturation 1, value 1, pure red. Without useAlpha the alpha
        /// stays as HSVToRGB returns it, which is 1.
        /// </summary>
        public Color GetColor(bool useAlpha)
        {
            float hue = this.hue.value;
            Vector2 pos = Handle.Rect.anchoredPosition;

            float saturation = pos.x / Xmax;
            float value = pos.y / Ymax;

            Color color = Color.HSVToRGB(hue, saturation, value);
            if (useAlpha)
            {
                color.a = alpha.value;
            }
            return color;
        }
        /// <summary>
        /// Inverse of GetColor: writes hue, handle position and alpha back into the controls and
        /// records the color in m_Color. Changing a slider's value raises its onValueChanged
        /// listener, which then refreshes the hex text and swatch.
        /// </summary>
        public void SetColor(Color color)
        {
            float Hue, Saturation, Value;
            Color.RGBToHSV(color, out Hue, out Saturation, out Value);

            hue.value = Hue;

            Vector2 pos = new Vector2(Saturation * Xmax, Value * Ymax);
            Handle.SetAnchorPosition(pos);
            alpha.value = color.a;
            m_Color = color;
        }

        private void OnAlphaValueChanged(float arg0)
        {
            UpdateColorByHSV();
        }

        private void OnPointerPositionChanged(Vector2 arg0)
        {
            this.UpdateColorByHSV();
        }

        private void UpdateColorByHexString()
        {
            SubmitHexColorString(HexInputField.text);
        }

        private void StartTakingAnSnap()
        {
            // Opens a modal Windows Forms dialog; ShowDialog blocks until it closes, and the
            // chosen color is only written to the console, not applied to the picker.
            ScreenPixelPicker picker = new ScreenPixelPicker();

            System.Windows.Forms.DialogResult rst = picker.ShowDialog();
            if (rst == System.Windows.Forms.DialogResult.OK)
            {
                System.Console.WriteLine(picker.SelectedColor);
            }
            else
            {
                System.Console.WriteLine("Cancel selected color");
            }
        }

        /// <summary>
        /// 处理抓取到的颜色数据
        /// </summary>
        /// <param name="col"></param>
        private void SubmitColor(System.Drawing.Color col)
        {
            print(string.Format("{0},{1},{2}", col.R, col.G, col.B));

            float h = col.GetHue();
            float s = col.GetSaturation();
            float b = col.GetBrightness();

            // Stores the converted color and sets the dirty flag without touching the controls,
            // leaving DirtyCheckColor to apply it on the next Update.
            this.m_Color = Color.HSVToRGB(h, s, b);
            this.m_isColorDataDirty = true;
        }

        private void UpdateColorPointerDetail(int x, int y)
        {

            print(string.Format("{0} , {1}", x, y));


        }

        /// <summary>
        /// Shared by the hue, alpha and handle listeners: rebuilds m_Color from the three controls,
        /// taking alpha from the slider, then refreshes the text and swatch.
        /// </summary>
        private void UpdateColorByHSV()
        {
            float hue = this.hue.value;
            Vector2 pos = Handle.Rect.anchoredPosition;

            float saturation = pos.x / Xmax;
            float value = pos.y / Ymax;

            m_Color = Color.HSVToRGB(hue, saturation, value);
            m_Color.a = alpha.value;

            OnColorUpdate();
        }

        /// <summary>
        /// Matches any character that is not a hex digit; ValidateHexString removes every match.
        /// </summary>
        public const string pattern = @"[^0123456789abcdefABCDEF]";

        private void SubmitHexColorString(string arg0)
        {
            // Empty input, and a lone "#", only reach OnsubmitEmptyHexColorString and leave the
            // color unchanged.
            if (string.IsNullOrEmpty(arg0))
            {
                OnsubmitEmptyHexColorString();
                return;
            }

            string tmpstr = arg0;

            if (arg0.Length == 1)
            {
                //short expression
                if (arg0 == "#")
                {
                    OnsubmitEmptyHexColorString();
                    return;
                }
                // A single character is repeated six times, e.g. "A" becomes "AAAAAA".
                arg0 = arg0 + arg0 + arg0;
                tmpstr = arg0 + arg0;
            }
            else
            {
                if (tmpstr.StartsWith("#"))
                {
                    tmpstr = tmpstr.Substring(1, tmpstr.Length - 1);
                }

                // Anything past six digits is dropped, which also removes the percent suffix that
                // OnColorUpdate writes, e.g. "#FF0000     100%" parses as FF0000.
                if (tmpstr.Length > 6)
                {
                    tmpstr = tmpstr.Substring(0, 6);
                }

                // Short input is padded to six digits: five or four digits get trailing zeros, and
                // two digits get 0000, e.g. "F0" gives F00000.
                switch (tmpstr.Length)
                {
                    case 6:
                        break;
                    case 5:
                        tmpstr += "0";
                        break;
                    case 4:
                        tmpstr += "00";
                        break;
                    case 3:
                        // Three digits expand like CSS shorthand by doubling each one from the
                        // right so earlier insert positions stay valid: "ABC" becomes ABCC, then
                        // ABBCC, then AABBCC.
                        tmpstr = tmpstr.Insert(2, tmpstr[2].ToString());
                        tmpstr = tmpstr.Insert(1, tmpstr[1].ToString());
                        tmpstr = tmpstr.Insert(0, tmpstr[0].ToString());
                        break;
                    case 2:
                        tmpstr += "0000";
                        break;
                    case 1:
                        tmpstr = tmpstr + tmpstr + tmpstr;
                        tmpstr += tmpstr;
                        break;
                    default:
                        throw new Exception("unable handle text " + HexInputField.text);
                }
            }
            string rhexvalue = tmpstr.Substring(0, 2);
            string ghexvalue = tmpstr.Substring(2, 2);
            string bhexvalue = tmpstr.Substring(4, 2);

            

            // Each pair is read in base 16 and scaled to 0..1, e.g. "80" is 128 / 255, about
            // 0.502.
            float r = System.Convert.ToInt32(rhexvalue, 16) / 255f;
            float g = System.Convert.ToInt32(ghexvalue, 16) / 255f;
            float b = System.Convert.ToInt32(bhexvalue, 16) / 255f;

            Color color = new Color(r, g, b);
            // The hex text carries no alpha, so the slider's current alpha is kept.
            color.a = alpha.value;
            SetColor(color);
        }

        /// <summary>
        /// Set only while OnColorUpdate writes the field, so ValidateHexString, listening to the
        /// field's onValueChanged, leaves the formatted text with its percent suffix alone.
        /// </summary>
        bool m_ignore_inputValidate = false;
        private void OnColorUpdate()
        {
            m_ignore_inputValidate = true;

            // Writes "#RRGGBB", five spaces and the alpha as a whole percent, e.g. alpha 0.5 gives
            // "#FF0000     50%"; the cast truncates, so 0.999 shows 99%.
            HexInputField.text = string.Format("#{0}     {1}%", GetRGBHexString(m_Color), (int)(alpha.value * 100));

            // The swatch shows the color fully opaque, since the three-argument Color constructor
            // sets alpha to 1.
            ColorDisplay.color = new Color(m_Color.r, m_Color.g, m_Color.b);

            m_ignore_inputValidate = false;
        }

        /// <summary>
        /// 获取颜色的三个Hex值字符串
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private static string GetRGBHexString(Color color)
        {
            string rHex = GetRGBHexString(color.r);
            string gHex = GetRGBHexString(color.g);
            string bHex = GetRGBHexString(color.b);

            return rHex + gHex + bHex;
        }

        /// <summary>
        /// 获取某种颜色的Hex值字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string GetRGBHexString(float value)
        {
            // Truncates rather than rounds, e.g. 0.5 * 255 = 127.5 becomes 127, "7F"; values up to
            // 15 get a leading zero, so 12 becomes "0C".
            int number = (int)(value * 255);
            return number <= 15 ? "0" + number.ToString("X") : number.ToString("X");
        }

        private void OnsubmitEmptyHexColorString()
        {
            print("empty");
        }

        private void ValidateHexString(string arg0)
        {
            if (m_ignore_inputValidate)
            {
                return;
            }

            // Keeps only the text before the first space, which drops the percent suffix, then
            // upper-cases it.
            arg0 = arg0.Split(' ')[0];
            arg0 = arg0.ToUpper();

            string tmpstr = "#";
            // Removes every non-hex character, the # included, and puts one # back in front, e.g.
            // "#ff00zz 50%" becomes "#FF00"; the result is capped at # plus six digits.
            string res = Regex.Replace(arg0, pattern, string.Empty);

            tmpstr += res;
            if (tmpstr.Length > 7)
            {
                tmpstr = tmpstr.Substring(0, 7);
            }
            HexInputField.text = tmpstr;
            // The caret is moved to the end because the text was replaced while the user was
            // typing.
            HexInputField.MoveTextEnd(false);
        }

        private void OnHUEChanged(float arg0)
        {
            // The shader's _Hue property is updated so the saturation-value square redraws for the
            // new hue.
            this.svImage.materialForRendering.SetFloat("_Hue", arg0);
            this.UpdatePointerColor();
            this.UpdateColorByHSV();
        }

        private void UpdatePointerColor()
        {
            // Colors the handle with the opposite hue at full saturation and value, e.g. hue 0.8
            // gives (0.8 + 0.5) % 1 = 0.3.
            Handle.Graphic.color = Color.HSVToRGB((hue.value + 0.5f) % 1, 1, 1);
        }

        public void SetOn(Color color)
        {
            // The window moves back to its start position only if it sits outside the margins
            // checked by NeedsToResetPosition.
            if (NeedsToResetPosition())
            {
                ResetPosition();
            }
            gameObject.SetActive(true);
            // SetAsLastSibling makes it the last child of its parent, so it draws over its
            // siblings.
            transform.SetAsLastSibling();
            SetColor(color);
        }

        /// <summary>
        /// 判断是否需要重置窗口位置
        /// </summary>
        /// <returns></returns>
        private bool NeedsToResetPosition()
        {
            RectTransform rtrans = ((RectTransform)transform.GetChild(0));
            Vector2 apos = rtrans.anchoredPosition;
            // The window counts as out of range when its anchored x is within 200 of either screen
            // side, its y is below 380, or its y is above the screen height minus 400; on a
            // 1920-wide screen x must lie between 200 and 1720.
            if (apos.x < 200)
            {
                return true;
            }
            if (apos.y < 380)
            {
                return true;
            }
            if (apos.x > Screen.width - 200)
            {
                return true;
            }
            if (apos.y > Screen.height - 400)
            {
                return true;
            }
            return false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that reach this object but not the picker body close the picker.
            if (!PickerBody.MouseOn)
            {
                SetOff();
            }
        }
        /// <summary>
        /// 关闭取色器
        /// </summary>
        private void SetOff()
        {
            gameObject.SetActive(false);
        }
    }
}

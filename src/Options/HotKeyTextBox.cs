/*
 * Captures a keyboard shortcut typed into a text box and shows it as modifier labels followed by a
 * key name. Gaining focus saves the current text and shows the "HotkeyEnter" prompt, and each key
 * release is checked by ProcessKey and then drawn by UpdateKeyText. Leaving focus puts the saved
 * text back if the prompt is still showing. The fields _hotkeyKey, Modifiers and Gesture carry the
 * captured combination between these handlers, and the shared
 * IgfxDH.DataHandler.HotKeyexecutionState is set to 2 on focus and to 1 on leaving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MetroIntelGenericUIFramework.Common;

namespace GfxUI.Options
{
	public class HotKeyTextBox : TextBox
	{
		/// <summary>
		/// The non-modifier key of the combination, or Key.None while only modifiers are recorded
		/// or after ProcessKey clears it.
		/// </summary>
		private Key _hotkeyKey;

		private KeyGesture Gesture;

		/// <summary>
		/// The modifier state read at the last accepted key release; ProcessKey resets it to None
		/// when a key falls outside its accepted ranges.
		/// </summary>
		private ModifierKeys Modifiers;

		private Key keyCode;

		/// <summary>
		/// Text shown before focus arrived, restored on leaving when no combination replaced the
		/// prompt.
		/// </summary>
		private string backupText;

		public Key KeyCode
		{
			get
			{
				return keyCode;
			}
			set
			{
				keyCode = value;
			}
		}

		public HotKeyTextBox()
		{
			PreviewKeyDown += HotKeyTextBox_PreviewKeyDown;
			PreviewKeyUp += HotKeyTextBox_PreviewKeyUp;
			GotKeyboardFocus += HotKeyTextBox_GotKeyboardFocus;
			LostKeyboardFocus += HotKeyTextBox_LostKeyboardFocus;
			IsEnabledChanged += HotKeyTextBox_IsEnabledChanged;
			base.ContextMenu = null;
			// Under a right-to-left UI the combination text still runs left to right but sits
			// against the right edge.
			if (Utils.IsRTL())
			{
				base.FlowDirection = FlowDirection.LeftToRight;
				base.TextAlignment = TextAlignment.Right;
			}
			// The font size is recomputed by MediumFontSize from the nearest ancestor Grid's
			// actual width and height, so it follows that grid's size.
			MultiBinding multiBinding = new MultiBinding();
			multiBinding.Converter = new MediumFontSize();
			multiBinding.Bindings.Add(new Binding
			{
				Path = new PropertyPath(FrameworkElement.ActualWidthProperty),
				RelativeSource = new RelativeSource
				{
					AncestorType = typeof(Grid)
				}
			});
			multiBinding.Bindings.Add(new Binding
			{
				Path = new PropertyPath(FrameworkElement.ActualHeightProperty),
				RelativeSource = new RelativeSource
				{
					AncestorType = typeof(Grid)
				}
			});
			SetBinding(Control.FontSizeProperty, multiBinding);
			base.MinHeight = 30.0;
		}

		/// <summary>
		/// The shortcut is recorded on key release, after the modifiers for that moment are known.
		/// For example, releasing D while Ctrl and Alt are held sets Modifiers to Control|Alt and
		/// _hotkeyKey to D, and the text becomes the Ctrl label, then the Alt label, then "D". Tab
		/// and auto-repeat events are skipped.
		/// </summary>
		private void HotKeyTextBox_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			bool flag = true;
			bool isRepeat = e.IsRepeat;
			if (e.Key != Key.Tab)
			{
				e.Handled = false;
				if (!isRepeat)
				{
					Key key = e.Key;
					// While Alt is held, WPF reports Key.System and puts the real key in
					// SystemKey.
					if (key == Key.System)
					{
						key = e.SystemKey;
					}
					// A release of the left Windows key leaves the text as it is.
					if (Key.LWin != key)
					{
						Modifiers = System.Windows.Input.Keyboard.Modifiers;
						// A plain U with no modifiers is not accepted and brings back the prompt.
						if (Modifiers == ModifierKeys.None && key == Key.U)
						{
							flag = false;
						}
						else
						{
							flag = ProcessKey(key);
						}
						if (flag && "None" != key.ToString())
						{
							UpdateKeyText();
						}
						else
						{
							base.Text = Utils.LoadResource("HotkeyEnter");
						}
					}
				}
			}
		}

		/// <summary>
		/// Marking Ctrl+Alt+arrow key-downs as handled stops the text box's own arrow handling,
		/// while the key-up handler still records these combinations.
		/// </summary>
		private void HotKeyTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if ((e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right) && System.Windows.Input.Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
			{
				e.Handled = true;
			}
		}

		private void HotKeyTextBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsEnabled)
			{
				base.Background = Brushes.White;
			}
			else
			{
				base.Background = (Brush)new BrushConverter().ConvertFrom("#E2E2E2");
			}
		}

		private void HotKeyTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// The prompt still being there means no combination was captured during this focus.
			if (base.Text.CompareTo(Utils.LoadResource("HotkeyEnter")) == 0)
			{
				base.Text = backupText;
			}
			IgfxDH.DataHandler.HotKeyexecutionState = 1u;
		}

		private void HotKeyTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			backupText = base.Text;
			if (base.Text.Length >= 0)
			{
				base.Text = Utils.LoadResource("HotkeyEnter");
			}
			else
			{
				UpdateKeyText();
			}
			IgfxDH.DataHandler.HotKeyexecutionState = 2u;
		}

		/// <summary>
		/// Sorts a released key into three groups. Shift, Ctrl and Alt keys clear _hotkeyKey.
		/// Digits, letters, F1–F12, number-pad digits and the arrows are stored. Any other key
		/// clears the gesture, the key and the modifiers. Only the left Windows key makes the
		/// result false.
		/// </summary>
		private bool ProcessKey(Key K)
		{
			bool result = true;
			if (K >= Key.LeftShift && K <= Key.RightAlt)
			{
				_hotkeyKey = Key.None;
			}
			else if ((K >= Key.D0 && K <= Key.Z) || (K >= Key.F1 && K <= Key.F12) || (K >= Key.NumPad0 && K <= Key.NumPad9) || K == Key.Up || K == Key.Left || K == Key.Right || K == Key.Down)
			{
				_hotkeyKey = K;
			}
			else
			{
				Gesture = new KeyGesture(Key.None);
				_hotkeyKey = Key.None;
				Modifiers = ModifierKeys.None;
				if (Key.LWin == K)
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// D7 becomes "7" and NumPad3 becomes "Num 3". Any other key keeps its enum name.
		/// </summary>
		private string GetConvertedNumberValue(Key key)
		{
			string result = key.ToString();
			switch (key)
			{
			case Key.NumPad0:
				result = "Num 0";
				break;
			case Key.NumPad1:
				result = "Num 1";
				break;
			case Key.NumPad2:
				result = "Num 2";
				break;
			case Key.NumPad3:
				result = "Num 3";
				break;
			case Key.NumPad4:
				result = "Num 4";
				break;
			case Key.NumPad5:
				result = "Num 5";
				break;
			case Key.NumPad6:
				result = "Num 6";
				break;
			case Key.NumPad7:
				result = "Num 7";
				break;
			case Key.NumPad8:
				result = "Num 8";
				break;
			case Key.NumPad9:
				result = "Num 9";
				break;
			case Key.D0:
				result = "0";
				break;
			case Key.D1:
				result = "1";
				break;
			case Key.D2:
				result = "2";
				break;
			case Key.D3:
				result = "3";
				break;
			case Key.D4:
				result = "4";
				break;
			case Key.D5:
				result = "5";
				break;
			case Key.D6:
				result = "6";
				break;
			case Key.D7:
				result = "7";
				break;
			case Key.D8:
				result = "8";
				break;
			case Key.D9:
				result = "9";
				break;
			}
			return result;
		}

		/// <summary>
		/// The first direction word found picks a rotation resource string, and its
		/// "&lt;Ctrl&gt;&lt;Alt&gt;" placeholder is swapped for replace. Up is checked first. Input
		/// with no direction word is returned unchanged.
		/// </summary>
		public string ConvertUpLeftRightDown(string strtext, string replace)
		{
			string result = strtext;
			if (strtext.Contains("Up"))
			{
				string text = Utils.LoadResource("HotkeyActionRotateZeroDefault");
				result = text.Replace("<Ctrl><Alt>", replace);
			}
			else if (strtext.Contains("Left"))
			{
				string text2 = Utils.LoadResource("HotkeyActionRotate90Default");
				result = text2.Replace("<Ctrl><Alt>", replace);
			}
			else if (strtext.Contains("Right"))
			{
				string text3 = Utils.LoadResource("HotkeyActionRotate270Default");
				result = text3.Replace("<Ctrl><Alt>", replace);
			}
			else if (strtext.Contains("Down"))
			{
				string text4 = Utils.LoadResource("HotkeyActionRotate180Default");
				result = text4.Replace("<Ctrl><Alt>", replace);
			}
			return result;
		}

		/// <summary>
		/// Nothing is drawn unless a non-modifier key is stored. Releasing only modifiers therefore
		/// leaves the previous display. Labels go in the order Ctrl, Shift, Alt, followed by the
		/// key name.
		/// </summary>
		private void UpdateKeyText()
		{
			KeyGestureConverter keyGestureConverter = new KeyGestureConverter();
			if (keyGestureConverter.ConvertToString(Gesture) == "" && _hotkeyKey == Key.None && Modifiers == ModifierKeys.None)
			{
				return;
			}
			else if (_hotkeyKey == Key.Snapshot)
			{
				base.Text += "PrintScreen";
			}
			else
			{
				if (_hotkeyKey == Key.None)
				{
					return;
				}
				string text = _hotkeyKey.ToString();
				if ((_hotkeyKey >= Key.D0 && _hotkeyKey <= Key.D9) || (_hotkeyKey >= Key.NumPad0 && _hotkeyKey <= Key.NumPad9))
				{
					text = GetConvertedNumberValue(_hotkeyKey);
				}
				string text2 = Utils.LoadResource("HotkeyModifierControlKey");
				string text3 = Utils.LoadResource("HotkeyModifierShiftKey");
				string text4 = Utils.LoadResource("HotkeyModifierAltKey");
				base.Text = string.Empty;
				if ((Modifiers & ModifierKeys.Control) != 0)
				{
					base.Text = text2;
				}
				if ((Modifiers & ModifierKeys.Shift) != 0)
				{
					TextBox textBox = this;
					textBox.Text += text3;
				}
				if ((Modifiers & ModifierKeys.Alt) != 0)
				{
					TextBox textBox2 = this;
					textBox2.Text += text4;
				}
				// Of the keys ProcessKey stores, only the four arrows have enum names containing
				// these words. For these keys the modifier text built above becomes the
				// replacement inside the rotation text.
				if (text.Contains("Up") || text.Contains("Left") || text.Contains("Right") || text.Contains("Down"))
				{
					base.Text = ConvertUpLeftRightDown(text, base.Text);
				}
				else
				{
					TextBox textBox3 = this;
					textBox3.Text += text;
				}
			}
		}
	}
}

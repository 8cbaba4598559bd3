/*
 * Supplies WPF binding converters. ExpressionEvaluator computes a number from an arithmetic
 * converter parameter after putting the bound value in place of @VALUE. It first collects every
 * numeric token into an operand list, then reads the operators left to right and folds that list
 * down to one result. WidthConverter offsets a width by 75 each way. The three font-size
 * converters ignore their inputs and defer to FontSizeCalculator, which scales from the main
 * window's area, while MyHorzConvertor and MyVertConvertor pick 0 or 1.5 from a TreeViewItem's
 * place in its tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Globalization;
using GfxUI.DataHandler;

namespace GfxUI.Converters
{
    /// <summary>
    /// No operator precedence applies: "1+2*3" gives (1+2)*3 = 9, and only parentheses regroup. The
    /// text and the operand list are consumed in step, so the number read after each operator must
    /// equal the next queued operand.
    /// </summary>
    public class ExpressionEvaluator : IValueConverter
    {
        private string _englishCultureInfoName = "en-US";

        private static readonly List<String> _brackets = new List<String>() { "(", ")", };
        private static readonly List<String> _operators = new List<String>() { "+", "-", "*", "/", "%" };

        /// <summary>
        /// Each of these characters ends a token, so a minus sign inside a number would split it;
        /// FormatOperand rewrites such signs before tokenizing.
        /// </summary>
        private static readonly char[] _allOperators = new char[] { '+', '-', '*', '/', '%', '(', ')' };

        /// <summary>
        /// Any lets tokens keep surrounding whitespace, group separators and exponents, so " 2 "
        /// still parses.
        /// </summary>
        private static NumberStyles numberStyle =  NumberStyles.Any;

        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {

            string expression = parameter as string;

            List<double> operands = new List<double>();

            if (null != expression)
            {
                // Reads the thread's current culture, not the culture argument; any culture name
                // other than en-US triggers the rewrite.
                if (CultureInfo.CurrentCulture.Name != _englishCultureInfoName)
                {
                    ConvertNumbersInExpression(ref expression);
                }
                // Every @VALUE occurrence gets the value's invariant text, e.g. a value of -3
                // turns "@VALUE*2" into "(0-3)*2".
                expression = expression.Replace("@VALUE", FormatOperand(System.Convert.ToString(value, CultureInfo.InvariantCulture)));

                // Getting all the numbers provided in the expression

                try
                {
                    // False means a token parsed to NaN, and the converter then returns the
                    // integer 0 rather than a double.
                    if (GetNumbersInExpression(expression, ref operands))
                    {
                        // SUPPORTED OPERATORS in _operators.
                        // Start evaluating the expression fromindex 0
                        EvaluateExpression(ref expression, ref operands, 0);
                    }
                    else
                    {
                        return 0;
                    }
                }
                catch (Exception ex)
                {

                }
            }
            // A full evaluation leaves the result alone at index 0; an exception during evaluation
            // is discarded above, so whatever the reduction had reached is returned.
            return (operands[0]);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                      System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps minus signs away from the tokenizer: a leading minus becomes a bracketed
        /// subtraction from zero and an exponent "E-n" becomes a division by 1En, so "-1.5E-05"
        /// becomes "(0-(1.5/1E05))".
        /// </summary>
        private static string FormatOperand(string text)
        {
            if (text.StartsWith("-"))
            {
                return "(0-" + FormatOperand(text.Substring(1)) + ")";
            }
            int exp = text.IndexOf("E-", StringComparison.Ordinal);
            if (exp >= 0)
            {
                return "(" + text.Substring(0, exp) + "/1E" + text.Substring(exp + 2) + ")";
            }
            return text;
        }

        /// <summary>
        /// Each token that parses under the invariant culture is replaced, at every occurrence, by
        /// its invariant round-trip text, e.g. "2.50*4" becomes "2.5*4"; unparsed and NaN tokens
        /// stay as they are.
        /// </summary>
        private void ConvertNumbersInExpression(ref string expression)
        {


            if (null == expression)
                return;


            string[] tokens = expression.Split(_allOperators);

            foreach (string num in tokens)
            {
                double result = 0;
                if (string.Empty != num)
                {
                    if (Double.TryParse(num, numberStyle, CultureInfo.InvariantCulture, out result))
                    {
                        if (!Double.IsNaN(result))
                        {
                            expression = expression.Replace(num, result.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends each parseable token in order of appearance, which is the order
        /// EvaluateExpression meets them; unparseable tokens are skipped and a NaN returns false.
        /// Example: "(0-3)*2" yields [0, 3, 2].
        /// </summary>
        private bool GetNumbersInExpression(string expression, ref List<double> numbers)
        {
            string[] tokens = expression.Split(_allOperators);

            double numResult;
            foreach (string num in tokens)
            {
                if (string.Empty != num)
                {
                    if (Double.TryParse(num, numberStyle, CultureInfo.InvariantCulture, out numResult))
                    {
                        if (Double.IsNaN(numResult))
                        {
                            return false;
                        }
                        numbers.Add(numResult);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Removes tokens from the front of the shared string and folds operands into
        /// numbers[index]: each operator stores its result on numbers[index] and numbers[index + 1]
        /// at index and removes the right operand. "(" recurses at the same index and ")" returns
        /// with the rest of the text still in expression. Example: "3*2+1" with [3, 2, 1] becomes
        /// [6, 1], then [7].
        /// </summary>
        private void EvaluateExpression(ref string expression, ref List<double> numbers, int index)
        {
            //Evaluate by operators

            string nextToken = NextToken(expression);
            // The token is empty only once the whole string is consumed, which ends the loop.
            while (nextToken != string.Empty)
            {
                nextToken = NextToken(expression);

                // Remaining expression is the new expression without the nexttoken
                expression = expression.Remove(0, nextToken.Length);

                if (_brackets.Contains(nextToken) && nextToken != null)
                {
                    switch (nextToken)
                    {
                        case "(":
                            EvaluateExpression(ref expression, ref numbers, index);
                            break;
                        case ")":
                            return;

                    }
                }

                // If the current nextToken is part of the operator

                if (_operators.Contains(nextToken))
                {
                    // Is the next Token a number
                    // If YES, compute the result with the provided token,
                    // variable index will have the count of numbers which are already processed, 
                    // it includes the numbers being used fot computation.
                    // If NO 
                    // Check if the current index + 1 number is the current nextToken,
                    // If YES  compute the result with the provided token
                    // If NO The expression is wrong, Throw an exception


                    string str = NextToken(expression);

                    // 6 > +, after that, 3 shoudbe the source
                    if (str == "(")
                    {
                        // A bracketed right operand is evaluated first at index + 1, so its value
                        // lands in numbers[index + 1]: "2*(3+1)" with [2, 3, 1] becomes [2, 4]
                        // inside the group, then [8].
                        expression = expression.Remove(0, str.Length);
                        EvaluateExpression(ref expression, ref numbers, index + 1);
                    }

                    double testdouble = 0;
                    bool isNumber = false;
                    // The token after the operator is only peeked here; the next loop pass removes
                    // it. Comparing it with the queued operand keeps text and list aligned.
                    if (Double.TryParse(str, numberStyle, CultureInfo.InvariantCulture, out testdouble))
                    {
                        isNumber = (Double.Parse(str, CultureInfo.InvariantCulture) == numbers[index + 1] ? true : false);
                    }
                    // A mismatch or too few operands throws FormatException, which Convert
                    // catches.
                    if (numbers.Count > index + 1 && (isNumber || str == "("))
                    {
                        double result = Compute(nextToken, numbers[index], numbers[index + 1]);
                        numbers[index] = result;
                        numbers.RemoveAt(index + 1);
                    }
                    else
                    {
                        throw new FormatException();
                    }

                }
            }
        }

        /// <summary>
        /// Double arithmetic, so dividing by zero gives infinity or NaN instead of throwing;
        /// EvaluateExpression passes only tokens from _operators, so the -1 default is never
        /// returned to it.
        /// </summary>
        private double Compute(string token, double number1, double number2)
        {
            double result = -1;

            switch (token)
            {
                case "+":
                    result = (number1 + number2);
                    break;
                case "-":
                    result = (number1 - number2);
                    break;
                case "*":
                    result = (number1 * number2);
                    break;
                case "/":
                    result = (number1 / number2);
                    break;
                case "%":
                    result = (number1 % number2);
                    break;


            }

            return result;
        }

        /// <summary>
        /// Returns the leading run of non-operator characters, the operator itself when the text
        /// starts with one, or the whole text when it holds no operator: "12+3" gives "12", "+3"
        /// gives "+".
        /// </summary>
        private string NextToken(string expression)
        {
            if (expression == string.Empty)
            {
                return string.Empty;
            }

            string token = "";
            foreach (char c in expression)
            {
                if (_allOperators.Contains(c))
                {
                    if (token == "")
                    {
                        return c.ToString();
                    }

                    return token;
                }
                else
                {
                    token += c.ToString();
                }
            }



            return token;
        }
    }

    /// <summary>
    /// The two directions are exact inverses; the value must be a boxed double or the cast throws.
    /// </summary>
    public class WidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
        {
            double value1 = (double)value - 75;
            return (value1);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            double value1 = (double)value + 75;
            return value1;
        }
    }

    // Use this class to get dynamic font size
    public class FontSizeCalculator
    {
        public delegate void ValueChangedDelegate(double selection);
        public delegate void MouseDownDelegate(string selection);
        public delegate void PreviewChangedDelegate();

        //Method to get dynamic font size based on screen resolution

        public static double GetDynamicFontSize(double scaleValue, double minFont, double maxFont)
        {
            // Uses the main window's rendered size, not the screen's; both are 0 before its first
            // layout.
            double curDeskWidth = System.Windows.Application.Current.MainWindow.ActualWidth;
            double curDeskHeight = System.Windows.Application.Current.MainWindow.ActualHeight;
            Utils.IsWin8_1orAbove();
            // The longer side is cut to 1.5 times the shorter, bounding how much a very wide or
            // tall window adds.
            if (curDeskWidth > curDeskHeight)
            {
                if ((curDeskWidth / curDeskHeight) > 1.5)
                {
                    curDeskWidth = curDeskHeight * 1.5;
                }
            }
            else if (((curDeskHeight) / curDeskWidth) > 1.5)
            {
                curDeskHeight = curDeskWidth * 1.5;
            }
            double curDeskSize = curDeskWidth * curDeskHeight;
            // Each multiple of the 480000 reference area above it adds scaleValue: a 1600 × 900
            // window clamps to 1350 × 900 = 1215000, 1.53125 over, so scale 2.75 with minimum 12
            // gives about 16.21.
            double sizeDiff = curDeskSize - 480000;
            double sizeDiffPercentage = sizeDiff / 480000;
            double fontSize = minFont + (sizeDiffPercentage * scaleValue);

            // Only the maximum is enforced; an area below the reference yields less than minFont.
            if (fontSize > maxFont)
            {
                fontSize = maxFont;
            }
            return fontSize;
        }
    }

    /// <summary>
    /// The bound values are never read; the size depends only on the main window and the static
    /// settings below, which apply to every instance.
    /// </summary>
    public class DefaultTextFontSize : IMultiValueConverter
    {
        public static double MinFont = 12;
        public static double MaxFont = 26;
        public static double ScaleValue = 2.75;

        public object Convert(object[] values, System.Type targetType,
          object parameter, System.Globalization.CultureInfo culture)
        {
            return FontSizeCalculator.GetDynamicFontSize(ScaleValue, MinFont, MaxFont);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                           object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

    }

    public class HomePageTileTextStyleFontSize : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType,
                                  object parameter, System.Globalization.CultureInfo culture)
        {
            return FontSizeCalculator.GetDynamicFontSize(2.75, 14, 28);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                   object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }

    public class HomePageTileTextStyleFontSizeSuperScript : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType,
                                    object parameter, System.Globalization.CultureInfo culture)
        {         
            return FontSizeCalculator.GetDynamicFontSize(1.4, 10, 18);
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
                                   object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }


    /// <summary>
    /// The item's index among its parent's containers decides the result; value must be a
    /// TreeViewItem and parameter a string, or the casts throw.
    /// </summary>
    public class MyHorzConvertor : IValueConverter
    {
        /// <summary>
        /// Here the respective Treeviewitem
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter">
        /// Because this is our own convertor, we can do something with that parameter.
        /// </param>
        /// <param name="cultureInfo"></param>
        /// <returns></returns>
        public object Convert(object value,
                              Type targetType, object parameter,
                              CultureInfo cultureInfo)
        {
            // The TreeViewItem
            TreeViewItem item =
                (TreeViewItem)value;

            // who is the parent item? 
            // (this can also be a TreeView, but a TreeView has not parent)
            ItemsControl parentItem =
                ItemsControl.ItemsControlFromItemContainer(item);

            // the position of the item in the parent item collection
            int pos =
                parentItem.ItemContainerGenerator.
                    IndexFromContainer(item);

            // Any other parameter, null included, takes the right-hand branch, where only the last
            // item gets 0. On the left only index 0 gets 0.
            if ("left" == (string)parameter)
            {
                // left
                if (pos == 0)
                {
                    // this is the first item
                    return 0;
                }
                else
                {
                    return 1.5;
                }
            }
            else
            {
                // right
                if (parentItem.Items.Count - 1 == pos)
                {
                    // this is the last item
                    return 0;
                }
                else
                {
                    return 1.5;
                }
            }
        }

        public object ConvertBack(object value,
            Type targetType, object parameter, CultureInfo cultureInfo)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// For "top" the result depends on whether the item sits directly under the TreeView; for any
    /// other parameter, on whether it has children.
    /// </summary>
    public class MyVertConvertor : IValueConverter
    {
        public object Convert(object value,
                              Type targetType, object parameter,
                              CultureInfo cultureInfo)
        {
            // The TreeViewItem
            TreeViewItem item =
                (TreeViewItem)value;

            // who is the parent item? 
            // (this can also be a TreeView, but a TreeView has not parent)
            ItemsControl parentItem =
                ItemsControl.ItemsControlFromItemContainer(item);

            // Every item whose container is the TreeView itself gets 0, not only the first; nested
            // items get 1.5.
            if ("top" == (string)parameter)
            {
                // top
                // (there can not be more items above the first, 
                // so it's easy: the first has margin 0, all others 1,5)

                if (parentItem is TreeView)
                {
                    // this is the first item
                    return 0;
                }
                else
                {
                    return 1.5;
                }
            }

            // bottom

            if (!item.HasItems)
            {
                // The item does not have a child, so it has no margin.
                return 0;
            }
            else
            {
                return 1.5;
            }
        }

        public object ConvertBack(object value,
            Type targetType, object parameter, CultureInfo cultureInfo)
        {
            throw new NotImplementedException();
        }
    }
}

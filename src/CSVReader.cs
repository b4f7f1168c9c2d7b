/*
 * Splits CSV text into rows of string fields with a one-character-lookahead state machine that
 * tracks whether it is inside a quoted field. Outside quotes, commas end fields and CR, LF or CRLF
 * end rows. Inside quotes everything is kept, including commas and line breaks, and a doubled
 * quote stands for one literal quote. The final character is handled separately because the main
 * loop reads src[i + 1]. Empty input yields an empty list.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public class CSVReader
{
     enum ParsingMode
     {
          None = 0,
          OutQuote = 1,
          InQuote = 2
     };

     public List<List<string>> ParseCSV(string src)
     {
          List<List<string>> csv = new List<List<string>>();
          List<string> lineList = new List<string>();

          System.Text.StringBuilder sb = new System.Text.StringBuilder();

          ParsingMode mode = ParsingMode.OutQuote;
          Regex regSpace = new Regex("\\s");
          // Set after each line break so that whitespace at the start of the next line is dropped.
          // Since \s also matches CR and LF, runs of blank lines produce no empty rows.
          bool skipNextControl = false;

          for (int i = 0; i < src.Length; i++)
          {
               char c = src[i];

               // 空白読み飛ばし
               if (skipNextControl)
               {
                    bool spaceHit = regSpace.IsMatch(c.ToString());
                    
                    // ignore space
                    if (spaceHit) {
                         continue;
                    }

                    skipNextControl = false;
               }

               //ソースの終端チェック
               if (i + 1 == src.Length)
               {
                    //クオートされている部分で閉じられていない
                    if (mode == ParsingMode.InQuote)
                    {
                         // A final quote is the closing one and is not kept; any other character
                         // finishes an unterminated quoted field, which is still emitted.
                         if (c != '\"')
                              sb.Append(c);

                         lineList.Add(sb.ToString());
                         csv.Add(lineList);
                         break;
                    }
                    else if (mode == ParsingMode.OutQuote)
                    {
                         //最後の文字が区切り文字だった
                         if (c == ',')
                         {
                              // A trailing comma means the row ends with one more, empty field:
                              // "a," gives the row [a, ""].
                              lineList.Add(sb.ToString());
                              lineList.Add(string.Empty);
                              csv.Add(lineList);
                              break;
                         }
                         else
                         {
                              if (c == '\n' || c == '\r')
                              {
                                   // A trailing line break closes a row only when content is
                                   // pending, so text ending in a newline gets no extra empty row.
                                   if (lineList.Count > 0 || sb.Length > 0)
                                   {
                                        lineList.Add(sb.ToString());
                                        csv.Add(lineList);
                                   }
                                   break;
                              }

                              //空行だった(空行はデータでは無く無視)
                              if (lineList.Count == 0 && string.Empty.Equals(c.ToString().Trim()))
                              {
                                   break;
                              }
                         }

                         sb.Append(c);
                         lineList.Add(sb.ToString());
                         csv.Add(lineList);
                         break;
                    }
               }

               // In range, because the last character always breaks out of the loop above.
               char c2 = src[i + 1];

               switch (mode)
               {
                    case ParsingMode.OutQuote:
                         // An opening quote is not stored, and the switch to InQuote happens even
                         // mid-field, so a"b"c reads as abc.
                         if (c == '\"')
                         {
                              mode = ParsingMode.InQuote;
                              continue;
                         }
                         else if (c == ',')
                         {
                              lineList.Add(sb.ToString());
                              sb.Remove(0, sb.Length);
                              continue;
                         }
                         else if (c == '\r' && c2 == '\n')
                         {
                              lineList.Add(sb.ToString());
                              csv.Add(lineList);
                              lineList = new List<string>();
                              sb.Remove(0, sb.Length);
                              // Skips the LF so that a CRLF pair ends only one row.
                              i++;

                              skipNextControl = true; // 改行、すぐに空白があるなら空白をスキップする
                              continue;
                         }
                         else if (c == '\n' || c == '\r')
                         {
                              lineList.Add(sb.ToString());
                              csv.Add(lineList);
                              lineList = new List<string>();
                              sb.Remove(0, sb.Length);

                              skipNextControl = true; // 改行、すぐに空白があるなら空白をスキップする
                              continue;
                         }
                         else
                         {
                              sb.Append(c);
                         }
                         break;
                    case ParsingMode.InQuote:
                         // Example: the field "b,""c""" yields b,"c. Each of the first two quote
                         // pairs appends one quote and skips its twin, and the last quote,
                         // followed by a non-quote, returns to OutQuote.
                         if (c == '\"' && c2 != '\"')
                         {
                              mode = ParsingMode.OutQuote;
                         }
                         else if (c == '\"' && c2 == '\"')
                         {
                              sb.Append('\"');
                              i++;
                         }
                         else
                         {
                              sb.Append(c);
                         }
                         break;
               }
          }

          return csv;
     }
}

using System;
using System.IO;
using UtilCol;
using Xunit;

namespace Security.Tests
{
   public class UtilColHelperTests
   {
      private static string LineWrittenBy(string fileName, Action action)
      {
         long before = new FileInfo(fileName).Length;
         action();
         string written = File.ReadAllText(fileName).Substring((int) before);
         Assert.EndsWith(Environment.NewLine, written);
         string line = written.Substring(0, written.Length - Environment.NewLine.Length);
         Assert.DoesNotContain("\n", line);
         return line;
      }

      [Fact]
      public void LogTraceAppendsOneTimestampedLineWithoutLineBreaks()
      {
         string line = LineWrittenBy(Helper.LogFileName, () => Helper.LogTrace("first\r\nsecond"));

         Assert.EndsWith(" firstsecond", line);
         DateTime stamp;
         Assert.True(DateTime.TryParse(line.Substring(0, line.Length - " firstsecond".Length), out stamp));
      }

      [Fact]
      public void LogTraceInternalKeepsTheFirstTenCharactersInTheDatFile()
      {
         string line = LineWrittenBy(Helper.LogFileName2, () => Helper.LogTraceInternal("abcdefghijklm"));

         Assert.EndsWith(" abcdefghij", line);
      }

      [Fact]
      public void LogOverTheLimitIsEmptiedBeforeTheNextLine()
      {
         Helper.LogTrace("before the limit");
         using (FileStream log = new FileStream(Helper.LogFileName, FileMode.Open))
         {
            log.SetLength(20971521);
         }

         Helper.LogTrace("after the limit");

         string[] lines = File.ReadAllLines(Helper.LogFileName);
         Assert.Single(lines);
         Assert.EndsWith(" after the limit", lines[0]);
      }
   }
}

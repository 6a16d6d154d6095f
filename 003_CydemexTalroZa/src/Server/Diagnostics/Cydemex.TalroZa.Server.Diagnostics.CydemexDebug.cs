/*
 * Builds a debug message that names where it was called from and writes it to the trace listeners.
 * WriteDebugOutput takes the caller's stack frame, passing over its own with skip count 1.
 * CreateMessage turns that frame into four lines: the declaring type's full name, the source file,
 * the line number with the method signature, and the message. PrintDebugOutput sends the text to
 * Trace.WriteLine, and CydemexEventLog reuses CreateMessage for its StackFrame overloads.
 */
namespace Cydemex.TalroZa.Server.Diagnostics
{
    using System.Diagnostics;
    using System.Text;

    public static class CydemexDebug
    {
        public static void WriteDebugOutput(string message)
        {
            StackFrame stackFrame = new StackFrame(1, true); //true to capture line numbers & column numbers
            string methodString = CreateMessage(message, stackFrame);
            PrintDebugOutput(methodString);
        }

        public static void PrintDebugOutput(string message)
        {
            Trace.WriteLine(message);
        }

        public static string CreateMessage(string message, StackFrame stackFrame)
        {
            // File name and line number come from debug symbols; without them GetFileName returns
            // null and GetFileLineNumber returns 0.
            string className = stackFrame.GetMethod().DeclaringType.FullName;
            string fileName = stackFrame.GetFileName();
            string methodName = stackFrame.GetMethod().ToString();
            int line = stackFrame.GetFileLineNumber();

            StringBuilder errorSb = new StringBuilder();
            errorSb.AppendLine(className);
            errorSb.AppendLine(fileName);
            errorSb.AppendLine(line + " " + methodName);
            errorSb.AppendLine(message);

            return errorSb.ToString();
        }

    }
}

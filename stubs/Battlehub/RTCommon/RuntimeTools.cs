// Stand-in for the runtime-editor asset (Battlehub.RTCommon): the current tool of the editor, as plain state that
// raises ToolChanged when it changes.
namespace Battlehub.RTCommon
{
    public enum RuntimeTool
    {
        None,
        Move,
        Rotate,
        Scale,
        View,
        Handles,
    }

    public delegate void RuntimeToolsEvent();

    public class RuntimeTools
    {
        private RuntimeTool m_current = RuntimeTool.Move;

        public event RuntimeToolsEvent ToolChanged;

        public RuntimeTool Current
        {
            get { return m_current; }
            set
            {
                if (m_current == value)
                {
                    return;
                }
                m_current = value;
                ToolChanged?.Invoke();
            }
        }
    }
}

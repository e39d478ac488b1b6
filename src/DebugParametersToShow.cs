/*
 * Holds one debug parameter's display name, enabled flag and numeric id, all set together by the
 * constructor.
 */
namespace ZALVEFEN {
    public class DebugParametersToShow {
        public string Name;
        public bool Is_enable;
        public int Debug_id;
        public DebugParametersToShow(string name, bool is_enable, int debug_id) {
            this.Name = name;
            this.Is_enable = is_enable;
            this.Debug_id = debug_id;
        }
    }
}

/*
 * Lists comment severities None, Info, Warning and Error, with None as the zero default.
 */
namespace FullInspector {
    public enum CommentType {
        None,
        Info,
        Warning,
        Error,
    }
}

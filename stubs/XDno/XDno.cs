// Stand-in for the XDno plug-in: the project names its namespace but uses none of its types.
namespace XDno
{
}

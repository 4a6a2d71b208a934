using System.Windows.Forms;

namespace SelvaLin
{
    /// <summary>
    /// A key handler of the thread hook: true passes the key on to the host, false swallows it.
    /// </summary>
    public delegate bool KeyEventHandlerExt(object sender, KeyEventArgs e);
}

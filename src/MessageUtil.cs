/*
 * Looks up msg_id in msg_mst and shows its text in a message box captioned with the ID. A msg_btn
 * of exactly OKCANCEL gives OK and Cancel buttons; anything else gives OK only. An unknown ID
 * leaves the list empty, so list[0] throws.
 */
using System.Collections;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// メッセージマスタ(msg_mst)のメッセージを表示します
    /// </summary>
    public class MessageUtil
    {
        public static DialogResult showMessage(string msgId)
        {
            Hashtable values = new Hashtable();
            values["msg_id"] = msgId;
            ArrayList list = DbUtil.selectList("select msg_text, msg_btn from msg_mst where msg_id = @msg_id", values);
            Hashtable row = (Hashtable)list[0];
            return MessageBox.Show(DbUtil.getDbString(row["msg_text"]), msgId,
                "OKCANCEL".Equals(row["msg_btn"]) ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK);
        }
    }
}

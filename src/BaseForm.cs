/*
 * Builds a screen in code. Each add call registers a control in an id-keyed table and appends it,
 * after its optional label, to the current container, which is either the top flow panel or the
 * panel opened by group. Field ids are collected in fieldIds and required ones in needFields, for
 * the logic to copy and check. Buttons, lookups and grid double-clicks call back into the logic
 * field when clicked, so logic must be set before the user acts, though not before the add calls.
 * getFieldString and setFieldString convert every control kind to and from strings.
 */
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace torrelio
{
    /// <summary>
    /// 項目・グループ・ボタン・一覧をコードで作成する基底フォームです
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>
        /// Set by each screen's constructor. Button, lookup and grid handlers read it only when
        /// they fire.
        /// </summary>
        public SearchStdLogic logic = null;
        /// <summary>
        /// 入力項目ID(setInputでセッションへ写す)と必須項目ID
        /// </summary>
        public ArrayList fieldIds = new ArrayList();
        /// <summary>
        /// Holds ids added with need set to true, in the order they were added. checkNeed stops at
        /// the first empty one.
        /// </summary>
        public ArrayList needFields = new ArrayList();
        /// <summary>
        /// Maps each id to its control. A repeated id replaces the earlier entry. Groups, buttons
        /// and grids are stored here as well as fields.
        /// </summary>
        private Hashtable controls = new Hashtable();
        /// <summary>
        /// Has an entry only for controls that were given a label. setVisible uses it to hide the
        /// label together with its control.
        /// </summary>
        private Hashtable labels = new Hashtable();
        private FlowLayoutPanel top = new FlowLayoutPanel();
        /// <summary>
        /// The container that add appends to. group switches it between top and a group panel.
        /// </summary>
        private Control current = null;

        public BaseForm(string id, string title)
        {
            // Name is the screen ID. SearchStdLogic uses it to find Scripts/<Name>.sql, and
            // ExportUtil uses it to name the file and the sheet.
            Name = id;
            Text = id + " " + title;
            Width = 1100;
            Height = 700;
            top.Dock = DockStyle.Top;
            top.AutoSize = true;
            Controls.Add(top);
            current = top;
        }

        /// <summary>
        /// An unregistered id returns null, so a caller that uses the result throws
        /// NullReferenceException.
        /// </summary>
        public Control getControl(string id)
        {
            return (Control)controls[id];
        }

        /// <summary>
        /// 項目の値(チェック・ラジオは"1"/"0"、コンボはコード、選択パネルは選ばれた値)
        /// </summary>
        public string getFieldString(string id)
        {
            Control control = getControl(id);
            if (control is CheckBox)
                return ((CheckBox)control).Checked ? "1" : "0";
            if (control is RadioButton)
                return ((RadioButton)control).Checked ? "1" : "0";
            if (control is ComboBox)
                return DbUtil.getDbString(((ComboBox)control).SelectedValue);
            if (control is FlowLayoutPanel)
            {
                // Each child is cast to RadioButton, as addChoice builds it. The Tag of the
                // checked radio is the value, and "" is returned when none is checked.
                foreach (RadioButton radio in control.Controls)
                {
                    if (radio.Checked)
                        return (string)radio.Tag;
                }
                return "";
            }
            return control.Text;
        }

        public void setFieldString(string id, string value)
        {
            Control control = getControl(id);
            if (control is CheckBox)
                ((CheckBox)control).Checked = "1".Equals(value);
            else if (control is RadioButton)
                ((RadioButton)control).Checked = "1".Equals(value);
            else if (control is ComboBox)
                ((ComboBox)control).SelectedValue = value;
            else if (control is FlowLayoutPanel)
            {
                foreach (RadioButton radio in control.Controls)
                    radio.Checked = value.Equals(radio.Tag);
            }
            else
                control.Text = value;
        }

        public void setVisible(string id, bool visible)
        {
            getControl(id).Visible = visible;
            if (labels[id] != null)
                ((Control)labels[id]).Visible = visible;
        }

        /// <summary>
        /// コマンドを実行します(先頭語がロジックのメソッド名、dispatchには分割した配列全体)
        /// </summary>
        public void execute(string command)
        {
            // Only the first word picks the method. For example, "search" calls search() with no
            // arguments, search(bool) with true, or a one-parameter method with the whole array
            // {"search"}.
            string[] paramAry = command.Split(',');
            // GetMethod finds only public methods. A missing name leaves method null, so the next
            // line throws, and an overloaded name throws AmbiguousMatchException.
            MethodInfo method = logic.GetType().GetMethod(paramAry[0]);
            ParameterInfo[] parameters = method.GetParameters();
            method.Invoke(logic, parameters.Length == 0 ? null
                : new object[] { parameters[0].ParameterType == typeof(bool) ? (object)true : paramAry });
        }

        /// <summary>
        /// 以降の項目を入れるグループを開始します(nullで終了)
        /// </summary>
        protected void group(string id)
        {
            // Resetting to top first means groups never nest: opening a new group closes the
            // previous one.
            current = top;
            if (id != null)
            {
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.AutoSize = true;
                panel.BorderStyle = BorderStyle.FixedSingle;
                // The panel is registered under the group id with no label and not as a field, so
                // setGroupVisible can hide it.
                add(id, null, panel, false);
                current = panel;
            }
        }

        private Control add(string id, string label, Control control, bool isField)
        {
            if (label != null)
            {
                Label lbl = new Label();
                lbl.Text = label;
                lbl.AutoSize = true;
                current.Controls.Add(lbl);
                // The label is keyed by the control id so that setVisible can find it.
                labels[id] = lbl;
            }
            control.Name = id;
            current.Controls.Add(control);
            controls[id] = control;
            // Only fields are copied into the session by setInput. Buttons, lookups and group
            // panels are not.
            if (isField)
                fieldIds.Add(id);
            return control;
        }

        protected TextBox addText(string id, string label, bool need)
        {
            if (need)
                needFields.Add(id);
            return (TextBox)add(id, label, new TextBox(), true);
        }

        /// <summary>
        /// コード検索ボタン「ID_lookup」(ロジックのlookupを呼びます)
        /// </summary>
        protected void addLookup(string id)
        {
            Button button = new Button();
            button.Text = "…";
            button.Width = 25;
            // logic is read when the button is clicked, and the field id, not the button id, is
            // passed.
            button.Click += delegate { logic.lookup(id); };
            // The button is registered as id_lookup, for example sir_cd_lookup.
            add(id + "_lookup", null, button, false);
        }

        /// <summary>
        /// コード種別の選択コンボ(先頭は空白)
        /// </summary>
        protected ComboBox addCombo(string id, string label, string codeSybt)
        {
            ComboBox combo = new ComboBox();
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            ArrayList items = new ArrayList();
            // A blank first entry lets the combo show no code. Its Key "" is what getFieldString
            // then returns.
            items.Add(new DictionaryEntry("", ""));
            // code_mst is queried while the control is built, so constructing any form that has a
            // combo needs the database.
            foreach (Hashtable row in CodeUtil.select(codeSybt, null))
                items.Add(new DictionaryEntry(row["code"], row["code"] + " " + row["name"]));
            combo.DisplayMember = "Value";
            combo.ValueMember = "Key";
            combo.DataSource = items;
            return (ComboBox)add(id, label, combo, true);
        }

        protected CheckBox addCheck(string id, string label)
        {
            CheckBox check = new CheckBox();
            check.Text = label;
            check.AutoSize = true;
            // The label is the box's own text, so no Label is stored and setVisible hides only the
            // box.
            return (CheckBox)add(id, null, check, true);
        }

        protected RadioButton addRadio(string id, string label, bool check)
        {
            RadioButton radio = new RadioButton();
            radio.Text = label;
            radio.AutoSize = true;
            // Radios in the same container are mutually exclusive, so each independent set needs
            // its own group.
            radio.Checked = check;
            return (RadioButton)add(id, null, radio, true);
        }

        /// <summary>
        /// ラジオボタンの選択パネル(値は選ばれた項目の"値:表示"の値)
        /// </summary>
        protected FlowLayoutPanel addChoice(string id, string label, params string[] items)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.AutoSize = true;
            foreach (string item in items)
            {
                RadioButton radio = new RadioButton();
                // Each item must contain a colon. For example, ":全て" gives Tag "" and Text 全て.
                radio.Tag = item.Split(':')[0];
                radio.Text = item.Split(':')[1];
                radio.AutoSize = true;
                // Count is 0 only before the first radio is added, so the first item starts
                // checked.
                radio.Checked = panel.Controls.Count == 0;
                panel.Controls.Add(radio);
            }
            return (FlowLayoutPanel)add(id, label, panel, true);
        }

        protected Button addButton(string command, string label)
        {
            Button button = new Button();
            button.Text = label;
            button.AutoSize = true;
            button.Click += delegate { execute(command); };
            // The command doubles as the control id, and the button is not registered as a field.
            return (Button)add(command, null, button, false);
        }

        /// <summary>
        /// 一覧(カラムは"ID:見出し"、数値は"ID:見出し:書式")、ダブルクリックでcommandを実行します
        /// </summary>
        protected BaseGrid addGrid(string id, string command, params string[] cols)
        {
            BaseGrid grid = new BaseGrid();
            grid.Name = id;
            grid.Dock = DockStyle.Fill;
            foreach (string col in cols)
            {
                string[] spec = col.Split(':');
                BaseGridTextBoxColumn column = new BaseGridTextBoxColumn();
                column.LockBackColor = grid.LockBackColor;
                column.Name = spec[0];
                // Every spec needs a colon; otherwise spec[1] is out of range.
                column.HeaderText = spec[1];
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                grid.Columns.Add(column);
                // A third part sets a numeric format. This must come after Columns.Add, because
                // settingColType looks the column up by name.
                if (spec.Length > 2)
                    grid.settingColType(spec[0], spec[2]);
            }
            grid.CellDoubleClick += delegate (object sender, DataGridViewCellEventArgs e)
            {
                // RowIndex -1 is the header row, so double-clicking a header does nothing.
                if (e.RowIndex >= 0)
                    execute(command);
            };
            // The grid is added to the form itself, not to the current container.
            Controls.Add(grid);
            // Bringing the fill-docked grid to the front makes it dock last, so it takes the space
            // left below the top panel instead of lying underneath it.
            grid.BringToFront();
            controls[id] = grid;
            return grid;
        }
    }
}

/*
 * Edits one SED2 client interaction record, either an organization or a user, in a modal dialog.
 * Load copies the entity into the editors and hides the rows that do not apply. OK validates and
 * only then copies the editors back into the same entity object, so Cancel leaves those values
 * untouched. The one exception is organization selection, which replaces OrganizationInfo at once.
 * A shared list of ControlDirectoryInfo entries ties each directory editor to a description and a
 * folder name; both validation and automatic folder generation use it. The entries' activity
 * predicates read live checkbox or visibility state, so both follow what the dialog currently
 * shows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CryptoPortal.Entities;
using CryptoPortal.Extensions;
using CryptoPortal.Infrastructure.DependencyInjection;
using CryptoPortal.Logic;
using CryptoPortal.Logic.Extensions;
using CryptoPortal.Logic.Helpers;
using CryptoPortal.Logic.Models;
using CryptoPortal.Logic.Models.Sed2;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;

namespace CryptoPortal.Forms
{
    public partial class FormSed2Client : XtraForm
    {
        private readonly IPhotonService _photonService;
        private readonly IFormsFactory _formsFactory;
        private readonly ISed2ClientInteractionEntity _clientInteractionEntity;
        private readonly bool _isNew;
        /// <summary>
        /// Order matters: CheckFields reports the first empty or duplicated directory in this
        /// order, and CreateDirectories fills editors in it.
        /// </summary>
        private readonly System.Collections.Generic.List<ControlDirectoryInfo> _controlsDirectoryInfo;
        /// <summary>
        /// Starting folder for the next directory picker; null until the first pick, then whatever
        /// the last pick returned.
        /// </summary>
        private string _lastSelectedDir;

        /// <summary>
        /// photonService and formsFactory are null-checked, but clientInteractionEntity is not, and
        /// Load dereferences it, so callers must pass a non-null entity.
        /// </summary>
        public FormSed2Client(IPhotonService photonService, IFormsFactory formsFactory,
            ISed2ClientInteractionEntity clientInteractionEntity, bool isNew)
        {
            _photonService = photonService ?? throw new ArgumentNullException(nameof(photonService));
            _formsFactory = formsFactory ?? throw new ArgumentNullException(nameof(formsFactory));
            _clientInteractionEntity = clientInteractionEntity;
            _isNew = isNew;
            InitializeComponent();

            // Entries without a predicate are always active. The others are active only while
            // their checkbox is checked or their editor is visible, and this is evaluated each
            // time IsActive is read. A backslash in a folder name produces a nested folder, e.g.
            // "Отправляемые\\Предварительные" becomes baseDir\Отправляемые\Предварительные.
            _controlsDirectoryInfo = new System.Collections.Generic.List<ControlDirectoryInfo>
            {
                new ControlDirectoryInfo(beDirSend, "отправляемых файлов", "Отправляемые"),
                new ControlDirectoryInfo(beDirSentSign, "отправленных EDP пакетов", "Подписанные отосланные"),
                new ControlDirectoryInfo(beDirSent, "отправленных файлов", "Отосланные"),
                new ControlDirectoryInfo(beDirReceive, "принятых файлов", "Принятые"),
                new ControlDirectoryInfo(beDirReceiveEdp, "принятых пакетов с МЧД", "Принятые пакеты с МЧД",
                    () => ceSaveIncomeEdp.Checked),
                new ControlDirectoryInfo(beDirReceiveSign, "принятых подписей", "Принятые подписи"),
                new ControlDirectoryInfo(beDirReceiveErr, "принятых ошибочных файлов", "Принятые ошибочные"),
                new ControlDirectoryInfo(beDirSendToVerify, "отправляемых на ежедневную сверку", "Ежедневная сверка",
                    () => beDirSendToVerify.Visible),
                new ControlDirectoryInfo(beDirSendForSign, "отчетов, подлежащих согласованию", "Отчеты, подлежащие согласованию",
                    () => beDirSendForSign.Visible),
                new ControlDirectoryInfo(beDirReceivePrint, "принятых печатных форм", "Принятые печатные формы", () => ceDirReceivePrint.Checked),
                new ControlDirectoryInfo(beDirSendPreliminary, "предварительных отправляемых файлов", "Отправляемые\\Предварительные",
                    () => beDirSendPreliminary.Visible),
                new ControlDirectoryInfo(beDirSendToVerifyPreliminary, "предварительных отчетов на ежедневную сверку", "Ежедневная сверка\\Предварительные",
                    () => beDirSendToVerifyPreliminary.Visible),
                new ControlDirectoryInfo(beDirSendForSignPreliminary, "предварительных отчетов, подлежащих согласованию", "Отчеты, подлежащие согласованию\\Предварительные",
                    () => beDirSendForSignPreliminary.Visible)
            };
        }

        /// <summary>
        /// An Organization client hides the user group, a User client hides the organization group,
        /// and any other type hides both; FillForm runs afterwards.
        /// </summary>
        private void FormSed2Client_Load(object sender, EventArgs e)
        {
            if (_clientInteractionEntity.ClientType != Logic.Enums.Sed2ClientType.Organization)
                lcgOrganization.Visibility = LayoutVisibility.Never;
            if (_clientInteractionEntity.ClientType != Logic.Enums.Sed2ClientType.User)
                lcgUser.Visibility = LayoutVisibility.Never;

            FillForm();
        }

        private void SbOK_Click(object sender, EventArgs e)
        {
            // On failure the message is shown and the dialog stays open with the entity unchanged;
            // UpdateModel runs only after validation passes.
            var checkResult = CheckFields();
            if (!checkResult.IsCorrect)
            {
                MessageBox.Show(checkResult.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            UpdateModel();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void FillForm()
        {
            // Types other than Organization and User leave the name and code fields and the
            // caption as designed.
            switch (_clientInteractionEntity.ClientType)
            {
                case Logic.Enums.Sed2ClientType.Organization:
                    teOrganization.Text = _clientInteractionEntity.OrganizationInfo.Name;
                    teOrganizationCode.Text = _clientInteractionEntity.OrganizationInfo.Code;
                    Text = "Организация";
                    break;
                case Logic.Enums.Sed2ClientType.User:
                    teOrganization.Text = _clientInteractionEntity.OrganizationInfo.Name;
                    teOrganizationCode.Text = _clientInteractionEntity.OrganizationInfo.Code;
                    teUserName.Text = _clientInteractionEntity.UserInfo.Name;
                    teUserCode.Text = _clientInteractionEntity.UserInfo.Code;
                    Text = $"Пользователь ({_clientInteractionEntity.OrganizationInfo.Name})";
                    break;
            }

            beDirReceive.Text = _clientInteractionEntity.DirReceive;
            beDirReceiveEdp.Text = _clientInteractionEntity.DirReceiveEdp;
            beDirReceiveSign.Text = _clientInteractionEntity.DirReceiveSign;
            beDirReceiveErr.Text = _clientInteractionEntity.DirReceiveErr;
            beDirSend.Text = _clientInteractionEntity.DirSend;
            beDirSendToVerify.Text = _clientInteractionEntity.DirSendToEverydayVerify;
            beDirSendForSign.Text = _clientInteractionEntity.DirSendForVerify;
            // Assigning Checked raises CheckedChanged only when the value changes, so the explicit
            // visibility calls below are still needed for the unchecked defaults.
            cePreliminaryReconciliation.Checked = _clientInteractionEntity.IsPreliminaryReconciliationAllowed;
            beDirSendPreliminary.Text = _clientInteractionEntity.DirSendPreliminary;
            beDirSendToVerifyPreliminary.Text = _clientInteractionEntity.DirSendToEverydayVerifyPreliminary;
            beDirSendForSignPreliminary.Text = _clientInteractionEntity.DirSendForVerifyPreliminary;
            beDirSent.Text = _clientInteractionEntity.DirSent;
            beDirSentSign.Text = _clientInteractionEntity.DirSentSign;
            beDirReceivePrint.Text = _clientInteractionEntity.DirReceivePrint;
            ceDirReceivePrint.Checked = _clientInteractionEntity.IsGetReceivePrint;
            ceSaveIncomeEdp.Checked = _clientInteractionEntity.ShouldSaveIncomeEdpWithM4d;

            ceSaveOutTimeDir.Checked = _clientInteractionEntity.SaveOutTimeDir;
            ceSaveInTimeDir.Checked = _clientInteractionEntity.SaveInTimeDir;
            ceNotSaveSendEDP.Checked = _clientInteractionEntity.NotSaveSendEdp;

            // For an existing record the user and organization cannot be changed, only the
            // directories and flags.
            if (!_isNew)
            {
                sbSelectUser.Enabled = false;
                sbSelectOrganization.Enabled = false;
            }

            RefreshVisibleControls(_clientInteractionEntity.OrganizationInfo.Code);

            // Assigning false to ceDirReceivePrint fires no event when it is already unchecked, so
            // the row is hidden here directly; the same holds for the EDP row below.
            if(!_clientInteractionEntity.IsGetReceivePrint)
                layoutBeDirReceivePrint.Visibility = LayoutVisibility.Never;
            if(!_clientInteractionEntity.ShouldSaveIncomeEdpWithM4d)
                layoutBeDirReceiveEdp.Visibility = LayoutVisibility.Never;

            // RefreshVisibleControls only shows or hides the preliminary group as a whole; the
            // three directory rows inside it are switched separately here.
            if (!_clientInteractionEntity.IsPreliminaryReconciliationAllowed)
                SetPreliminaryDirectoriesVisibility(false);
        }

        private void UpdateModel()
        {
            // The organization is rebuilt from the two read-only text fields, which were filled
            // from the entity or from the selection dialog.
            if (_clientInteractionEntity.ClientType == Logic.Enums.Sed2ClientType.Organization)
            {
                var orgCode = teOrganizationCode.Text;
                var orgName = teOrganization.Text;

                _clientInteractionEntity.OrganizationInfo = new Sed2OrganizationInfo(orgCode, orgName);
            }

            if (_clientInteractionEntity.ClientType == Logic.Enums.Sed2ClientType.User)
            {
                var uName = teUserName.Text;
                var uCode = teUserCode.Text;

                _clientInteractionEntity.UserInfo = new Sed2User {Code = uCode, Name = uName};
            }

            // Every directory text is written back, including rows that are hidden or inactive, so
            // a hidden directory keeps whatever text it last had.
            _clientInteractionEntity.DirReceive = beDirReceive.Text;
            _clientInteractionEntity.DirReceiveEdp = beDirReceiveEdp.Text;
            _clientInteractionEntity.DirReceiveSign = beDirReceiveSign.Text;
            _clientInteractionEntity.DirReceiveErr = beDirReceiveErr.Text;
            _clientInteractionEntity.DirSend = beDirSend.Text;
            _clientInteractionEntity.DirSendToEverydayVerify = beDirSendToVerify.Text;
            _clientInteractionEntity.DirSendForVerify = beDirSendForSign.Text;
            _clientInteractionEntity.DirSent = beDirSent.Text;
            _clientInteractionEntity.IsPreliminaryReconciliationAllowed = cePreliminaryReconciliation.Checked;
            _clientInteractionEntity.DirSendPreliminary = beDirSendPreliminary.Text;
            _clientInteractionEntity.DirSendToEverydayVerifyPreliminary = beDirSendToVerifyPreliminary.Text;
            _clientInteractionEntity.DirSendForVerifyPreliminary = beDirSendForSignPreliminary.Text;
            _clientInteractionEntity.DirSentSign = beDirSentSign.Text;
            _clientInteractionEntity.DirReceivePrint = beDirReceivePrint.Text;

            _clientInteractionEntity.SaveOutTimeDir = ceSaveOutTimeDir.Checked;
            _clientInteractionEntity.SaveInTimeDir = ceSaveInTimeDir.Checked;
            _clientInteractionEntity.NotSaveSendEdp = ceNotSaveSendEDP.Checked;
            _clientInteractionEntity.ShouldSaveIncomeEdpWithM4d = ceSaveIncomeEdp.Checked;
            _clientInteractionEntity.IsGetReceivePrint = ceDirReceivePrint.Checked;
        }

        private void CreateDirectories()
        {
            try
            {
                using var folderBrowser = new FolderBrowserDialog
                {
                    Description = "Выберите базовую директорию",
                    SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ShowNewFolderButton = true
                };

                var selectedPath = string.Empty;
                if (folderBrowser.ShowDialog(this) == DialogResult.OK)
                {
                    selectedPath = folderBrowser.SelectedPath;
                }

                // Cancelling the folder picker, or getting an empty path, leaves every editor as
                // it was.
                if (string.IsNullOrEmpty(selectedPath)) return;

                // ShortName is preferred; the displayed organization name is used only when
                // formatting ShortName yields null.
                var organizationName = _clientInteractionEntity.OrganizationInfo.ShortName.FormatForFileSystem()
                                       ?? teOrganization.Text.FormatForFileSystem();

                // For an organization client the user code is empty, so the user segment is empty
                // and Path.Combine skips it.
                var userName = teUserCode.Text.FormatForFileSystem();
                if (!string.IsNullOrEmpty(userName))
                {
                    // Splitting on an empty char array splits on whitespace. The name must have at
                    // least three words with non-empty second and third words, e.g. "A Bb Cc" with
                    // code "7" gives "A B.C.(7)". A shorter name throws, which the catch below
                    // reports.
                    var nameSplit = teUserName.Text.FormatForFileSystem().Split(Array.Empty<char>());
                    userName = $"{nameSplit[0]} {nameSplit[1].ElementAt(0)}.{nameSplit[2].ElementAt(0)}.({userName})";
                }

                var baseDir = Path.Combine(selectedPath, SpecDepSettings.SpecDepEngShortName, "CryptoPortal",
                    organizationName, userName);
                var dir = new DirectoryInfo(baseDir);

                if (!dir.Exists)
                    Directory.CreateDirectory(baseDir);

                // Folders created before a failure stay on disk, and the editors already filled
                // keep their new paths.
                _controlsDirectoryInfo
                    .Where(x => x.IsActive && x.ButtonEdit.Enabled)
                    .ForEach(x =>
                    {
                        var newDirectories = Path.Combine(baseDir, x.FolderName);
                        var newDir = new DirectoryInfo(newDirectories);
                        if (!newDir.Exists)
                            Directory.CreateDirectory(newDirectories);

                        x.ButtonEdit.Text = newDirectories;
                    });
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private CheckResult CheckFields()
        {
            // The name/code check uses the current text fields, not the entity, because
            // UpdateModel has not run yet.
            var organizationInfo = new Sed2OrganizationInfo(teOrganizationCode.Text, teOrganization.Text);
            var user = new Sed2User {Name = teUserName.Text, Code = teUserCode.Text};
            var checkResult = Global.Config.CheckNameAndCodeClientInteraction(_clientInteractionEntity, organizationInfo, user);
            if (!checkResult.IsCorrect)
                return checkResult;

            // Only active entries must be filled; an empty inactive directory is allowed.
            var emptyDirectory = _controlsDirectoryInfo
                .Where(x => x.IsActive)
                .FirstOrDefault(x => string.IsNullOrEmpty(x.ButtonEdit.Text));

            if (emptyDirectory != null)
            {
                emptyDirectory.ButtonEdit.Focus();
                var message = $"Значение директории \"{emptyDirectory.Description}\" не указано.";
                return new CheckResult(false, message);
            }

            // Each active entry is compared against the whole list, inactive entries included, so
            // a hidden directory with the same path still counts as a clash. An inactive empty
            // editor cannot match, because the empty check above has already ensured active texts
            // are non-empty. E.g. beDirSend and beDirSent both set to "C:\\X" report the send/sent
            // pair, in list order.
            var directoriesMatches = _controlsDirectoryInfo
                .Where(x => x.IsActive)
                .Select(x =>
                {
                    var controlDirectory = _controlsDirectoryInfo
                        .FirstOrDefault(y => y.ButtonEdit.Text == x.ButtonEdit.Text && y.ButtonEdit != x.ButtonEdit);

                    return (x, controlDirectory);
                })
                .FirstOrDefault(x => x.controlDirectory != null);

            // When nothing matches, FirstOrDefault returns the default tuple, whose x is null.
            if (directoriesMatches.x != null)
            {
                var message =
                    $"Директория \"{directoriesMatches.Item1.Description}\" не должна совпадать с директорией \"{directoriesMatches.Item2.Description}\".";
                return new CheckResult(false, message);
            }

            return new CheckResult(true, null);
        }

        /// <summary>
        /// Runs on load and after every organization selection, so the three outgoing-report items
        /// follow the current organization code.
        /// </summary>
        private void RefreshVisibleControls(string organizationCode)
        {
            var preliminaryDocumentsEnabled = AppSettingsHelper.GetPreliminaryDocumentsEnabled();
            var controls = new BaseLayoutItem[]
            {
                layoutBeDirSendToVerify, layoutBeDirSendForSign, lcgPreliminary
            };

            // The organization code decides whether the daily-verification row, the approval row
            // and the preliminary group are shown.
            if (organizationCode.CheckAccessUserToReportToLkPhoton())
            {
                controls.ForEach(x => x.Visibility = LayoutVisibility.Always);
            }
            else
            {
                controls.ForEach(x => x.Visibility = LayoutVisibility.Never);
            }

            // The application setting can only hide the preliminary group, overriding the access
            // result above; it never shows it.
            if (!preliminaryDocumentsEnabled)
            {
                lcgPreliminary.Visibility = LayoutVisibility.Never;
            }
        }

        private void CePreliminaryReconciliation_CheckedChanged(object sender, EventArgs e)
        {
            SetPreliminaryDirectoriesVisibility(cePreliminaryReconciliation.Checked);
        }

        /// <summary>
        /// Toggles only the three preliminary directory rows; whether the enclosing group is
        /// visible is decided in RefreshVisibleControls.
        /// </summary>
        private void SetPreliminaryDirectoriesVisibility(bool isVisible)
        {
            var layoutVisibility = isVisible
                ? LayoutVisibility.Always
                : LayoutVisibility.Never;

            layoutBeDirSendPreliminary.Visibility = layoutVisibility;
            layoutBeDirSendToVerifyPreliminary.Visibility = layoutVisibility;
            layoutBeDirSendForSignPreliminary.Visibility = layoutVisibility;
        }

        /// <summary>
        /// Lists the users of the organization code currently stored in the entity. A selection
        /// fills only the two text fields; the entity's UserInfo is set by UpdateModel on OK.
        /// </summary>
        private async void SbSelectUser_Click(object sender, EventArgs e)
        {
            var users = await _photonService.UsersToSendNotificationsList(_clientInteractionEntity.OrganizationInfo.Code);
            var table = new DataTable("Пользователи");
            var columnCode = new DataColumn("Код");
            var columnName = new DataColumn("Наименование");
            table.Columns.Add(columnCode);
            table.Columns.Add(columnName);
            foreach (var user in users)
            {
                var row = table.NewRow();
                row["Код"] = user.Code;
                row["Наименование"] = user.FullName;
                table.Rows.Add(row);
                
            }

            using var formSelect = _formsFactory.Create<FormSelectRecord>(table);
            if (formSelect.ShowDialog(this) == DialogResult.OK)
            {
                var selectedRow = formSelect.SelectedRow;
                // Casts to string use the DataColumn objects defined above, whose values were
                // filled from user.Code and user.FullName.
                teUserCode.Text = (string) selectedRow[columnCode];
                teUserName.Text = (string) selectedRow[columnName];
            }
        }

        private async void SbSelectOrganization_Click(object sender, EventArgs e)
        {
            // The organizations are keyed by code; the key goes into the code column so the
            // selection can be looked up again below.
            var organizations = await _photonService.GetAvailableOrganizations();
            var table = new DataTable("Организации");
            var columnCode = new DataColumn("Код");
            var columnName = new DataColumn("Наименование");
            table.Columns.Add(columnCode);
            table.Columns.Add(columnName);
            foreach (var organization in organizations)
            {
                var row = table.NewRow();
                row[columnCode] = organization.Key;
                row[columnName] = organization.Value.Name;
                table.Rows.Add(row);
            }

            using var formSelect = _formsFactory.Create<FormSelectRecord>(table);
            if (formSelect.ShowDialog(this) == DialogResult.OK)
            {
                var selectedRow = formSelect.SelectedRow;
                teOrganizationCode.Text = (string) selectedRow[columnCode];
                teOrganization.Text = (string) selectedRow[columnName];
                // Unlike user selection, this writes the chosen organization into the entity
                // immediately, even if the dialog is later cancelled.
                _clientInteractionEntity.OrganizationInfo = organizations[teOrganizationCode.Text];
            }

            // Runs even when selection is cancelled, using whatever code is currently shown.
            RefreshVisibleControls(teOrganizationCode.Text);
        }

        private void SelectNewDirectory(object sender, ButtonPressedEventArgs e)
        {
            // Shared by every directory editor's button; the returned value becomes the picker's
            // starting folder next time.
            var selectedDir = ((ButtonEdit) sender).SelectNewDirectory(_lastSelectedDir);
            _lastSelectedDir = selectedDir;
        }

        private void SbGenerateFoldersClick(object sender, EventArgs e)
        {
            CreateDirectories();
        }

        private void CeDirReceivePrint_CheckedChanged(object sender, EventArgs e)
        {
            // The matching ControlDirectoryInfo predicate reads the same checkbox, so hiding this
            // row also drops it from validation and folder generation.
            layoutBeDirReceivePrint.Visibility = ceDirReceivePrint.Checked ? LayoutVisibility.Always : LayoutVisibility.Never;
        }

        private void SbCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Disables the whole incoming-documents group; nothing in this class calls it.
        /// </summary>
        public void EnabledControls()
        {
            layoutControlGroup4.Enabled = false;
        }

        private void ceSaveIncomeEdp_CheckedChanged(object sender, EventArgs e)
        {
            // Mirrors the print-forms toggle for the EDP package directory row and its activity
            // predicate.
            layoutBeDirReceiveEdp.Visibility = ceSaveIncomeEdp.Checked ? LayoutVisibility.Always : LayoutVisibility.Never;
        }

        /// <summary>
        /// Pairs a directory editor with the text used in validation messages and the subfolder
        /// name used by CreateDirectories.
        /// </summary>
        sealed class ControlDirectoryInfo
        {
            private readonly Func<bool> _isActive;

            public ControlDirectoryInfo(ButtonEdit buttonEdit, string description, string folderName)
            {
                ButtonEdit = buttonEdit;
                Description = description;
                FolderName = folderName;
            }

            public ControlDirectoryInfo(ButtonEdit buttonEdit, string description, string folderName,
                Func<bool> IsActive) : this(buttonEdit, description, folderName)
            {
                _isActive = IsActive;
            }

            public ButtonEdit ButtonEdit { get; }
            public string Description { get; }
            public string FolderName { get; }
            /// <summary>
            /// With no predicate supplied the entry counts as active; otherwise the predicate is
            /// evaluated on every read.
            /// </summary>
            public bool IsActive => _isActive?.Invoke() ?? true;
        }
    }
}

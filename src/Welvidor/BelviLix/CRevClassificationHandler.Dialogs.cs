using System.Runtime.InteropServices;
using Welvidor.BelviLix.Common.Data.Serialization;
using Welvidor.BelviLix.Common.Utility.IO;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.ViewModels;
using Welvidor.WPFAPI.Views.Utils;
using ClassificationType = Welvidor.BelviLix.ViewModels.CRevClassificationBasicTreeItemVM.ClassificationType;

namespace Welvidor.BelviLix
{
    public partial class CRevClassificationHandler
    {
        /// <summary>Opens the national classification definitions for editing</summary>
        /// <returns>true if the classification is changed, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool editClassification(CMrvProject* prj, CMrvClassification* classification, [MarshalAs(UnmanagedType.U1)] bool isNew)
        {
            return editClassification(prj, classification, isNew, ClassificationType.NationalClassification);
        }

        /// <summary>Opens the system classification definitions for editing</summary>
        /// <returns>true if the classification is changed, otherwise false</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool editSystemClassification(CMrvProject* prj, CMrvClassification* classification, [MarshalAs(UnmanagedType.U1)] bool isNew)
        {
            return editClassification(prj, classification, isNew, ClassificationType.SystemClassification);
        }

        /// <summary>Saves the classification to an XML file the user chooses</summary>
        /// <returns>true if the file is written</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool exportClassification(CMrvClassification* cClassic)
        {
            ClassificationRoot root = SerializeXmlBase.FromXmlString<ClassificationRoot>(cClassic->xml());
            if (root == null)
                return false;
            string path = CRevUtil.showSaveFileDialog(CRevString.localStr(71208, "National classification"), "XML (*.xml)|*.xml");
            return !string.IsNullOrEmpty(path) && root.SaveToFile(path) == FileStatus.Success;
        }

        /// <summary>Opens the classification selection tool on the given classification</summary>
        /// <param name="classificationType">0 national, 2 electrical system classification</param>
        /// <returns>true if a code is selected; its guid is written to classificationGuid</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool selectClassification(int classificationType, int categoryOrPcId, [MarshalAs(UnmanagedType.U1)] bool isMultiple, CMrvClassification* classification, CWsz* classificationGuid, [MarshalAs(UnmanagedType.U1)] bool isSame)
        {
            ClassificationRoot root = SerializeXmlBase.FromXmlString<ClassificationRoot>(classification->xml());
            if (root == null)
                return false;
            CRevClassificationBasicVM vm = new CRevClassificationBasicVM(root, classificationGuid->ToString(), categoryOrPcId, isMultiple, isSame, false, (ClassificationType)classificationType);
            if (!WindowManager.Instance.ShowWindow(new ClassificationWindow(), vm, "CRevClassificationHandler::selectClassification", false))
                return false;
            Classification selected = vm.getSelectedClassification();
            if (selected == null)
                return false;
            classificationGuid->assign(selected.Guid);
            return true;
        }

        /// <summary>
        /// A new classification starts from an empty tree; the edited tree is written back only when
        /// the dialog is accepted with changes.
        /// </summary>
        private static unsafe bool editClassification(CMrvProject* prj, CMrvClassification* classification, bool isNew, ClassificationType classificationType)
        {
            ClassificationRoot root = isNew ? null : SerializeXmlBase.FromXmlString<ClassificationRoot>(classification->xml());
            ClassificationWindow window = new ClassificationWindow();
            using (CRevClassificationPropertiesMngr propMngr = new CRevClassificationPropertiesMngr(prj, window))
            {
                CRevClassificationTreeVM tree = new CRevClassificationTreeVM();
                tree.createClassificationTree(root ?? new ClassificationRoot(), propMngr, (int)classificationType);
                CRevClassificationVM vm = new CRevClassificationVM();
                vm.classificationTree = tree;
                if (!WindowManager.Instance.ShowWindow(window, vm, "CRevClassificationHandler::editClassification", false) || !vm.changesDone)
                    return false;
                string xml;
                if (!tree.model.SaveToString(out xml))
                    return false;
                classification->setXml(xml);
                return true;
            }
        }
    }
}

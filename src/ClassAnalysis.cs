/*
 * Keeps one shared set of analysis screens and routes batch updates to the one opened last.
 * OpenAnalysis records the chosen type, then creates the form for that type if needed, shows it
 * and activates it, keeping each instance for reuse. BatchUpdate passes a refresh only to the form
 * of the recorded type. CompleteAnalysis ends a session: it saves the active batch, zeroes the
 * gauge thread interval when connected, refreshes and shows the main form registered through
 * SetMainForm, then hides every analysis form without disposing it.
 */
namespace JalveNix
{
    using System.Windows.Forms;

    public class ClassAnalysis
    {
        /// <summary>
        /// Each analysis form field stays null until OpenAnalysis first asks for that type. After
        /// that the same instance is shown again, and CompleteAnalysis only hides it.
        /// </summary>
        private FormDetails formDetails;
        private FormSelectBatch formMain;
        private FormMeasurements formMeasurements;
        private FormIndividuals formIndividuals;
        private FormHistogram formHistogram;
        private FormPicture formPicture;
        private FormLogging formLogging;
        /// <summary>
        /// Selects the form that BatchUpdate reaches. It starts at Measurements and changes only in
        /// OpenAnalysis, so after CompleteAnalysis it still points at the last opened type.
        /// </summary>
        private ClassAnalysis.AnalysisType activeAnalysis;
        /// <summary>
        /// Instance always returns this one object, so forms opened through it are shared by every
        /// caller that goes through Instance.
        /// </summary>
        private static readonly ClassAnalysis instance = new ClassAnalysis();

        public enum AnalysisType
        {
            Measurements,
            Details,
            Individuals,
            Histogram,
            Picture,
            Logging
        }

        public static ClassAnalysis Instance
        {
            get
            {
                return instance;
            }
        }

        public ClassAnalysis()
        {
            this.activeAnalysis = ClassAnalysis.AnalysisType.Measurements;
        }

        public ClassAnalysis.AnalysisType ActiveAnalysis
        {
            get
            {
                return this.activeAnalysis;
            }
        }

        /// <summary>
        /// Without this call formMain stays null, and CompleteAnalysis skips updating and showing
        /// the main form.
        /// </summary>
        public void SetMainForm(FormSelectBatch formMain)
        {
            this.formMain = formMain;
        }

        public void CompleteAnalysis()
        {
            // The save runs first, so the file is written before the main form is asked to update
            // its entry for the same file name.
            ClassBatch.ActiveBatch.SaveToFile(ClassBatch.ActiveBatch.FileName);
            // Guarded by IsConnected, so GaugeThread is only reached while a connection exists.
            if (ClassConnection.Instance.IsConnected)
            {
                ClassConnection.Instance.GaugeThread.Interval = 0;
            }
            if (this.formMain != null)
            {
                this.formMain.UpdateBatchItem(ClassBatch.ActiveBatch.FileName);
                this.formMain.Show();
            }
            // Forms are hidden, not closed or disposed, so a later OpenAnalysis shows the same
            // instances with the state they had.
            if (this.formMeasurements != null)
            {
                this.formMeasurements.Hide();
            }
            if (this.formDetails != null)
            {
                this.formDetails.Hide();
            }
            if (this.formIndividuals != null)
            {
                this.formIndividuals.Hide();
            }
            if (this.formHistogram != null)
            {
                this.formHistogram.Hide();
            }
            if (this.formPicture != null)
            {
                this.formPicture.Hide();
            }
            if (this.formLogging != null)
            {
                this.formLogging.Hide();
            }
        }

        /// <summary>
        /// The active type is recorded before the form is shown, so BatchUpdate calls raised while
        /// the form opens already go to the new screen. The chosen form is brought to the front,
        /// opened before or not; previously shown forms are not hidden here.
        /// </summary>
        public void OpenAnalysis(ClassAnalysis.AnalysisType analysisType)
        {
            this.activeAnalysis = analysisType;
            switch (analysisType)
            {
            case ClassAnalysis.AnalysisType.Measurements:
                // The null check delays creation until the first request, and later requests reuse
                // that form. Every other case follows the same pattern.
                if (this.formMeasurements == null)
                {
                    this.formMeasurements = new FormMeasurements();
                }
                this.formMeasurements.Show();
                this.formMeasurements.Activate();
                return;

            case ClassAnalysis.AnalysisType.Details:
                if (this.formDetails == null)
                {
                    this.formDetails = new FormDetails();
                }
                this.formDetails.Show();
                this.formDetails.Activate();
                return;

            case ClassAnalysis.AnalysisType.Individuals:
                if (this.formIndividuals == null)
                {
                    this.formIndividuals = new FormIndividuals();
                }
                this.formIndividuals.Show();
                this.formIndividuals.Activate();
                return;

            case ClassAnalysis.AnalysisType.Histogram:
                if (this.formHistogram == null)
                {
                    this.formHistogram = new FormHistogram();
                }
                this.formHistogram.Show();
                this.formHistogram.Activate();
                return;

            case ClassAnalysis.AnalysisType.Picture:
                if (this.formPicture == null)
                {
                    this.formPicture = new FormPicture();
                }
                this.formPicture.Show();
                this.formPicture.Activate();
                return;

            case ClassAnalysis.AnalysisType.Logging:
                if (this.formLogging == null)
                {
                    this.formLogging = new FormLogging();
                }
                this.formLogging.Show();
                this.formLogging.Activate();
                return;
            }
        }

        /// <summary>
        /// Only the form of activeAnalysis is refreshed, and forms of other types get nothing even
        /// if they are visible. If the active form was never created, the call does nothing.
        /// Example: after OpenAnalysis(Histogram), BatchUpdate(true) reaches only
        /// formHistogram.BatchUpdate(true).
        /// </summary>
        public void BatchUpdate(bool fullUpdate)
        {
            switch (this.activeAnalysis)
            {
            case ClassAnalysis.AnalysisType.Measurements:
                if (this.formMeasurements != null)
                {
                    this.formMeasurements.BatchUpdate(fullUpdate);
                }
                break;

            case ClassAnalysis.AnalysisType.Details:
                if (this.formDetails != null)
                {
                    this.formDetails.BatchUpdate(fullUpdate);
                }
                break;

            case ClassAnalysis.AnalysisType.Individuals:
                if (this.formIndividuals != null)
                {
                    this.formIndividuals.BatchUpdate(fullUpdate);
                }
                break;

            case ClassAnalysis.AnalysisType.Histogram:
                if (this.formHistogram != null)
                {
                    this.formHistogram.BatchUpdate(fullUpdate);
                }
                break;

            case ClassAnalysis.AnalysisType.Picture:
                if (this.formPicture != null)
                {
                    this.formPicture.BatchUpdate(fullUpdate);
                }
                break;

            case ClassAnalysis.AnalysisType.Logging:
                if (this.formLogging != null)
                {
                    this.formLogging.BatchUpdate(fullUpdate);
                }
                break;
            }
        }
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class ConfigForm : FormBase
{
    private void InitializeComponent()
    {
        components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ConfigForm));
        contextMenu = new ContextMenuStrip(components);
        selectTagMenuItem = new ToolStripMenuItem();
        assignMenuItem = new ToolStripMenuItem();
        label01 = new Label();
        label02 = new Label();
        statusPanel = new CanvasPanel();
        refreshTimer = new Timer(components);
        label03 = new Label();
        label04 = new Label();
        label05 = new Label();
        label06 = new Label();
        mainMenu = new MenuStrip();
        fileMenu = new ToolStripMenuItem();
        loadDefaultMenuItem = new ToolStripMenuItem();
        openMenuItem = new ToolStripMenuItem();
        fileSeparator1 = new ToolStripSeparator();
        saveMenuItem = new ToolStripMenuItem();
        saveAsMenuItem = new ToolStripMenuItem();
        fileSeparator2 = new ToolStripSeparator();
        closeMenuItem = new ToolStripMenuItem();
        editMenu = new ToolStripMenuItem();
        stepForwardMenuItem = new ToolStripMenuItem();
        stepBackMenuItem = new ToolStripMenuItem();
        programMenuItem = new ToolStripMenuItem();
        editSeparator = new ToolStripSeparator();
        randomizeMenuItem = new ToolStripMenuItem();
        programListMenuItem = new ToolStripMenuItem();
        storePatchMenuItem = new ToolStripMenuItem();
        refreshProgramMenuItem = new ToolStripMenuItem();
        settingsMenu = new ToolStripMenuItem();
        globalSettingsMenuItem = new ToolStripMenuItem();
        resetRefreshMenuItem = new ToolStripMenuItem();
        libraryMenu = new ToolStripMenuItem();
        exportFolderMenuItem = new ToolStripMenuItem();
        splitBundleMenuItem = new ToolStripMenuItem();
        transferMenu = new ToolStripMenuItem();
        saveTransferMenuItem = new ToolStripMenuItem();
        importMenuItem = new ToolStripMenuItem();
        helpMenu = new ToolStripMenuItem();
        manualMenuItem = new ToolStripMenuItem();
        helpSeparator = new ToolStripSeparator();
        firstLinkMenuItem = new ToolStripMenuItem();
        secondLinkMenuItem = new ToolStripMenuItem();
        thirdLinkMenuItem = new ToolStripMenuItem();
        connectionMenuItem = new ToolStripMenuItem();
        storeButton = new ImageButton();
        stepBackButton = new ImageButton();
        quantizeCheck01 = new DimmableCheckBox();
        quantizeCheck02 = new DimmableCheckBox();
        quantizeCheck03 = new DimmableCheckBox();
        saveButton = new ImageButton();
        quantizeCheck04 = new DimmableCheckBox();
        openButton = new ImageButton();
        randomizeButton = new ImageButton();
        programButton = new ImageButton();
        stepForwardButton = new ImageButton();
        globalSettingsButton = new ImageButton();
        valueBox07 = new ComboSelector();
        quantizeCheck05 = new DimmableCheckBox();
        valueBox08 = new ComboSelector();
        quantizeCheck06 = new DimmableCheckBox();
        groupPanel1 = new GroupPanel();
        tertiaryOptionA = new RadioOption();
        tertiaryOptionB = new RadioOption();
        quantizeCheck07 = new DimmableCheckBox();
        quantizeCheck08 = new DimmableCheckBox();
        quantizeCheck09 = new DimmableCheckBox();
        quantizeCheck10 = new DimmableCheckBox();
        valueBox05 = new ComboSelector();
        quantizeCheck11 = new DimmableCheckBox();
        quantizeCheck12 = new DimmableCheckBox();
        quantizeCheck13 = new DimmableCheckBox();
        valueBox02 = new ComboSelector();
        quantizeCheck14 = new DimmableCheckBox();
        bitmapPanel1 = new BitmapPanel();
        valueBox04 = new ComboSelector();
        controlCheck01 = new DimmableCheckBox();
        secondPairCheck = new DimmableCheckBox();
        firstPairCheck = new DimmableCheckBox();
        valueBox06 = new ComboSelector();
        controlCheck02 = new DimmableCheckBox();
        quantizeCheck15 = new DimmableCheckBox();
        quantizeCheck16 = new DimmableCheckBox();
        valueBox01 = new ComboSelector();
        quantizeCheck17 = new DimmableCheckBox();
        quantizeCheck18 = new DimmableCheckBox();
        quantizeCheck19 = new DimmableCheckBox();
        bitmapPanel2 = new BitmapPanel();
        label07 = new Label();
        controlCheck03 = new DimmableCheckBox();
        controlCheck04 = new DimmableCheckBox();
        controlCheck05 = new DimmableCheckBox();
        groupPanel2 = new GroupPanel();
        quaternaryOptionA = new RadioOption();
        quaternaryOptionB = new RadioOption();
        bitmapPanel3 = new BitmapPanel();
        valueBox03 = new ComboSelector();
        controlCheck06 = new DimmableCheckBox();
        secondCheckBox = new DimmableCheckBox();
        firstCheckBox = new DimmableCheckBox();
        quantizeCheck20 = new DimmableCheckBox();
        groupPanel3 = new GroupPanel();
        secondaryOptionA = new RadioOption();
        secondaryOptionB = new RadioOption();
        controlCheck07 = new DimmableCheckBox();
        valueBox48 = new ComboSelector();
        valueBox47 = new ComboSelector();
        bitmapPanel4 = new BitmapPanel();
        label08 = new Label();
        controlCheck08 = new DimmableCheckBox();
        controlCheck09 = new DimmableCheckBox();
        controlCheck10 = new DimmableCheckBox();
        controlCheck11 = new DimmableCheckBox();
        groupPanel4 = new GroupPanel();
        modeOptionA = new RadioOption();
        modeOptionB = new RadioOption();
        amountKnob01 = new KnobControl();
        valueBox46 = new ComboSelector();
        controlCheck12 = new DimmableCheckBox();
        bitmapPanel5 = new BitmapPanel();
        controlCheck13 = new DimmableCheckBox();
        label09 = new Label();
        controlCheck14 = new DimmableCheckBox();
        controlCheck15 = new DimmableCheckBox();
        controlCheck16 = new DimmableCheckBox();
        controlCheck17 = new DimmableCheckBox();
        valueBox45 = new ComboSelector();
        amountKnob02 = new KnobControl();
        bitmapPanel6 = new BitmapPanel();
        label10 = new Label();
        controlCheck18 = new DimmableCheckBox();
        controlCheck19 = new DimmableCheckBox();
        controlCheck20 = new DimmableCheckBox();
        controlCheck21 = new DimmableCheckBox();
        controlCheck22 = new DimmableCheckBox();
        valueBox44 = new ComboSelector();
        valueBox43 = new ComboSelector();
        amountKnob03 = new KnobControl();
        pageFourPanel = new BitmapPanel();
        pageFourButton1 = new RadioButton();
        pageFourButton2 = new RadioButton();
        pageFourButton3 = new RadioButton();
        controlCheck23 = new DimmableCheckBox();
        valueBox42 = new ComboSelector();
        pageThreePanel = new BitmapPanel();
        pageThreeButton1 = new RadioButton();
        pageThreeButton2 = new RadioButton();
        pageThreeButton3 = new RadioButton();
        pageThreeButton4 = new RadioButton();
        valueBox41 = new ComboSelector();
        controlCheck24 = new DimmableCheckBox();
        controlCheck25 = new DimmableCheckBox();
        amountKnob04 = new KnobControl();
        controlCheck26 = new DimmableCheckBox();
        valueBox40 = new ComboSelector();
        valueBox39 = new ComboSelector();
        knob01 = new KnobControl();
        valueBox38 = new ComboSelector();
        amountKnob05 = new KnobControl();
        valueBox37 = new ComboSelector();
        knob02 = new KnobControl();
        knob03 = new KnobControl();
        amountKnob06 = new KnobControl();
        knob04 = new KnobControl();
        valueBox36 = new ComboSelector();
        controlCheck27 = new DimmableCheckBox();
        valueBox35 = new ComboSelector();
        amountKnob07 = new KnobControl();
        controlCheck28 = new DimmableCheckBox();
        knob05 = new KnobControl();
        valueBox34 = new ComboSelector();
        valueBox33 = new ComboSelector();
        knob06 = new KnobControl();
        knob07 = new KnobControl();
        amountKnob08 = new KnobControl();
        valueBox32 = new ComboSelector();
        valueBox31 = new ComboSelector();
        knob08 = new KnobControl();
        pageTwoPanel = new BitmapPanel();
        pageTwoButton1 = new RadioButton();
        pageTwoButton2 = new RadioButton();
        pageTwoButton3 = new RadioButton();
        pageTwoButton4 = new RadioButton();
        pageTwoButton5 = new RadioButton();
        knob09 = new KnobControl();
        amountKnob09 = new KnobControl();
        knob10 = new KnobControl();
        valueBox30 = new ComboSelector();
        knob11 = new KnobControl();
        knob12 = new KnobControl();
        valueBox29 = new ComboSelector();
        amountKnob10 = new KnobControl();
        knob13 = new KnobControl();
        valueBox28 = new ComboSelector();
        knob14 = new KnobControl();
        knob15 = new KnobControl();
        valueBox27 = new ComboSelector();
        knob16 = new KnobControl();
        amountKnob11 = new KnobControl();
        valueBox26 = new ComboSelector();
        knob17 = new KnobControl();
        valueBox25 = new ComboSelector();
        knob18 = new KnobControl();
        amountKnob12 = new KnobControl();
        knob19 = new KnobControl();
        knob20 = new KnobControl();
        valueBox24 = new ComboSelector();
        valueBox23 = new ComboSelector();
        secondaryToggles = new KnobControl();
        knob21 = new KnobControl();
        amountKnob13 = new KnobControl();
        valueBox22 = new ComboSelector();
        valueBox21 = new ComboSelector();
        knob22 = new KnobControl();
        amountKnob14 = new KnobControl();
        valueBox20 = new ComboSelector();
        knob23 = new KnobControl();
        pageOnePanel = new BitmapPanel();
        pageOneButton1 = new RadioButton();
        pageOneButton2 = new RadioButton();
        pageOneButton3 = new RadioButton();
        pageOneButton4 = new RadioButton();
        pageOneButton5 = new RadioButton();
        knob24 = new KnobControl();
        knob25 = new KnobControl();
        valueBox19 = new ComboSelector();
        amountKnob15 = new KnobControl();
        primaryToggles = new KnobControl();
        knob26 = new KnobControl();
        valueBox18 = new ComboSelector();
        knob27 = new KnobControl();
        valueBox17 = new ComboSelector();
        amountKnob16 = new KnobControl();
        amountKnob17 = new KnobControl();
        valueBox09 = new ComboSelector();
        valueBox16 = new ComboSelector();
        valueBox10 = new ComboSelector();
        valueBox15 = new ComboSelector();
        amountKnob18 = new KnobControl();
        valueBox14 = new ComboSelector();
        amountKnob19 = new KnobControl();
        valueBox13 = new ComboSelector();
        valueBox11 = new ComboSelector();
        amountKnob20 = new KnobControl();
        valueBox12 = new ComboSelector();
        toolTip = new ToolTip(components);
        activityLightBar = new SegmentBarControl();
        contextMenu.SuspendLayout();
        mainMenu.SuspendLayout();
        groupPanel1.SuspendLayout();
        bitmapPanel1.SuspendLayout();
        bitmapPanel2.SuspendLayout();
        groupPanel2.SuspendLayout();
        bitmapPanel3.SuspendLayout();
        groupPanel3.SuspendLayout();
        bitmapPanel4.SuspendLayout();
        groupPanel4.SuspendLayout();
        bitmapPanel5.SuspendLayout();
        bitmapPanel6.SuspendLayout();
        pageFourPanel.SuspendLayout();
        pageThreePanel.SuspendLayout();
        pageTwoPanel.SuspendLayout();
        pageOnePanel.SuspendLayout();
        SuspendLayout();

        contextMenu.Items.AddRange(new ToolStripItem[] { selectTagMenuItem, assignMenuItem });
        contextMenu.Name = StringResolver.ResolveString(-1191082149);
        resources.ApplyResources(contextMenu, StringResolver.ResolveString(-1191082149));
        contextMenu.Opening += OnContextMenuOpening;
        SetupMenuItem(resources, selectTagMenuItem, -1191082124, OnSelectTagClick);
        SetupMenuItem(resources, assignMenuItem, -1191082220, OnAssignClick);
        SetupLabel(resources, label01, -1191082185);
        SetupLabel(resources, label02, -1191082195);
        resources.ApplyResources(statusPanel, StringResolver.ResolveString(-1191082047));
        statusPanel.BackColor = Color.Black;
        statusPanel.Name = StringResolver.ResolveString(-1191082047);
        refreshTimer.Interval = 30;
        refreshTimer.Tick += OnRefreshTick;
        SetupLabel(resources, label03, -1191081997);
        SetupLabel(resources, label04, -1191082016);
        SetupLabel(resources, label05, -1191082092);
        SetupLabel(resources, label06, -1191082107);

        mainMenu.Items.AddRange(new ToolStripItem[] { fileMenu, editMenu, settingsMenu, helpMenu });
        resources.ApplyResources(mainMenu, StringResolver.ResolveString(-1191082055));
        mainMenu.Name = StringResolver.ResolveString(-1191082055);
        fileMenu.DropDownItems.AddRange(new ToolStripItem[] { loadDefaultMenuItem, openMenuItem, fileSeparator1, saveMenuItem, saveAsMenuItem, fileSeparator2, closeMenuItem });
        SetupMenuItem(resources, fileMenu, -1191082066, null);
        SetupMenuItem(resources, loadDefaultMenuItem, -1191082934, LoadDefaultPatch);
        SetupMenuItem(resources, openMenuItem, -1191082905, OnOpenMenuClick);
        SetupMenuItem(resources, fileSeparator1, -1191083005, null);
        SetupMenuItem(resources, saveMenuItem, -1191082950, OnSaveMenuClick);
        SetupMenuItem(resources, saveAsMenuItem, -1191082794, SavePatchAs);
        SetupMenuItem(resources, fileSeparator2, -1191082764, null);
        SetupMenuItem(resources, closeMenuItem, -1191082770, CloseWindow);
        editMenu.DropDownItems.AddRange(new ToolStripItem[] { stepForwardMenuItem, stepBackMenuItem, programMenuItem, editSeparator, randomizeMenuItem, programListMenuItem, storePatchMenuItem, refreshProgramMenuItem });
        SetupMenuItem(resources, editMenu, -1191082870, null);
        SetupMenuItem(resources, stepForwardMenuItem, -1191082839, OnStepForwardMenuClick);
        SetupMenuItem(resources, stepBackMenuItem, -1191082676, OnStepBackMenuClick);
        SetupMenuItem(resources, programMenuItem, -1191082645, OnProgramMenuClick);
        SetupMenuItem(resources, editSeparator, -1191082742, null);
        SetupMenuItem(resources, randomizeMenuItem, -1191082716, OnRandomizeMenuClick);
        SetupMenuItem(resources, programListMenuItem, -1191082550, EditProgramList);
        SetupMenuItem(resources, storePatchMenuItem, -1191082520, OnStorePatchMenuClick);
        SetupMenuItem(resources, refreshProgramMenuItem, -1191082617, RefreshCurrentProgram);
        settingsMenu.DropDownItems.AddRange(new ToolStripItem[] { globalSettingsMenuItem, resetRefreshMenuItem, libraryMenu, transferMenu });
        SetupMenuItem(resources, settingsMenu, -1191082584, null);
        SetupMenuItem(resources, globalSettingsMenuItem, -1191083449, OnGlobalSettingsClick);
        SetupMenuItem(resources, resetRefreshMenuItem, -1191083417, ResetAndRefresh);
        libraryMenu.DropDownItems.AddRange(new ToolStripItem[] { exportFolderMenuItem, splitBundleMenuItem });
        SetupMenuItem(resources, libraryMenu, -1191083512, null);
        SetupMenuItem(resources, exportFolderMenuItem, -1191083473, ReceiveBankToFolder);
        SetupMenuItem(resources, splitBundleMenuItem, -1191083268, SplitBundle);
        transferMenu.DropDownItems.AddRange(new ToolStripItem[] { saveTransferMenuItem, importMenuItem });
        SetupMenuItem(resources, transferMenu, -1191083378, null);
        SetupMenuItem(resources, saveTransferMenuItem, -1191083181, ReceiveBankToFile);
        SetupMenuItem(resources, importMenuItem, -1191083151, SendSysexFile);
        helpMenu.DropDownItems.AddRange(new ToolStripItem[] { manualMenuItem, helpSeparator, firstLinkMenuItem, secondLinkMenuItem, thirdLinkMenuItem, connectionMenuItem });
        SetupMenuItem(resources, helpMenu, -1191083154, null);
        SetupMenuItem(resources, manualMenuItem, -1191083254, OpenManual);
        SetupMenuItem(resources, helpSeparator, -1191083217, null);
        SetupMenuItem(resources, firstLinkMenuItem, -1191083063, OpenFirstLink);
        SetupMenuItem(resources, secondLinkMenuItem, -1191083117, OpenSecondLink);
        SetupMenuItem(resources, thirdLinkMenuItem, -1191083084, OpenThirdLink);
        SetupMenuItem(resources, connectionMenuItem, -1191083945, ShowConnectionDialog);

        SetupImageButton(resources, storeButton, LocalizedResources.ResourceImage23, LocalizedResources.ResourceImage24, LocalizedResources.ResourceImage25, -1191083916, -1191083927, StorePatch);
        SetupImageButton(resources, stepBackButton, LocalizedResources.ResourceImage11, LocalizedResources.ResourceImage12, LocalizedResources.ResourceImage13, -1191084030, -1191083980, OnStepBackClick);
        SetupCheckBox(resources, quantizeCheck01, -1191090540, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck02, -1191090485, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck03, -1191090475, OnQuantizeChanged);
        SetupImageButton(resources, saveButton, LocalizedResources.ResourceImage17, LocalizedResources.ResourceImage18, LocalizedResources.ResourceImage19, -1191083986, -1191083840, OnSaveClick);
        SetupCheckBox(resources, quantizeCheck04, -1191090625, OnQuantizeChanged);
        SetupImageButton(resources, openButton, LocalizedResources.ResourceImage05, LocalizedResources.ResourceImage06, LocalizedResources.ResourceImage07, -1191083782, -1191083796, OnOpenClick);
        SetupImageButton(resources, randomizeButton, LocalizedResources.ResourceImage14, LocalizedResources.ResourceImage15, LocalizedResources.ResourceImage16, -1191083898, -1191083846, OnRandomizeClick);
        SetupImageButton(resources, programButton, LocalizedResources.ResourceImage04, LocalizedResources.ResourceImage02, LocalizedResources.ResourceImage03, -1191083690, -1191083704, OnProgramClick);
        SetupImageButton(resources, stepForwardButton, LocalizedResources.ResourceImage08, LocalizedResources.ResourceImage09, LocalizedResources.ResourceImage10, -1191083678, -1191083753, OnStepForwardClick);
        SetupImageButton(resources, globalSettingsButton, LocalizedResources.ResourceImage20, LocalizedResources.ResourceImage21, LocalizedResources.ResourceImage22, -1191083728, -1191083741, EditGlobalSettings);
        SetupComboBox(resources, valueBox07, -1191083558, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, quantizeCheck05, -1191090679, OnQuantizeChanged);
        SetupComboBox(resources, valueBox08, -1191083536, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, quantizeCheck06, -1191090669, OnQuantizeChanged);
        SetupGroupPanel(resources, groupPanel1, -1191083541, tertiaryOptionA, tertiaryOptionB);
        SetupOption(resources, tertiaryOptionA, -1191083639, -1191083594, true, OnTertiaryRadioChanged);
        SetupOption(resources, tertiaryOptionB, -1191083586, -1191083604, false, OnTertiaryRadioChanged);
        SetupCheckBox(resources, quantizeCheck07, -1191090563, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck08, -1191090617, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck09, -1191090607, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck10, -1191089733, OnQuantizeChanged);
        SetupComboBox(resources, valueBox05, -1191076268, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, quantizeCheck11, -1191089787, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck12, -1191090424, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck13, -1191090411, OnQuantizeChanged);
        SetupComboBox(resources, valueBox02, -1191104393, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, quantizeCheck14, -1191090306, OnQuantizeChanged);
        SetupBitmapPanel(resources, bitmapPanel1, -1191076276, Color.Magenta, valueBox04, controlCheck01, secondPairCheck, firstPairCheck);
        SetupComboBox(resources, valueBox04, -1191076225, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, controlCheck01, -1191076326, OnControlChanged);
        SetupCheckBox(resources, secondPairCheck, -1191076302, OnSecondPairCheckChanged);
        SetupCheckBox(resources, firstPairCheck, -1191076308, OnFirstPairCheckChanged);
        SetupComboBox(resources, valueBox06, -1191103698, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, controlCheck02, -1191076153, OnControlChanged);
        SetupCheckBox(resources, quantizeCheck15, -1191090357, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck16, -1191090348, OnQuantizeChanged);
        SetupComboBox(resources, valueBox01, -1191076105, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, quantizeCheck17, -1191090527, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck18, -1191090550, OnQuantizeChanged);
        SetupCheckBox(resources, quantizeCheck19, -1191090463, OnQuantizeChanged);
        SetupBitmapPanel(resources, bitmapPanel2, -1191076122, Color.Transparent, label07, controlCheck03, controlCheck04, controlCheck05);
        SetupLabel(resources, label07, -1191076193);
        SetupCheckBox(resources, controlCheck03, -1191076214, OnControlChanged);
        SetupCheckBox(resources, controlCheck04, -1191076192, OnControlChanged);
        SetupCheckBox(resources, controlCheck05, -1191076005, OnControlChanged);
        SetupGroupPanel(resources, groupPanel2, -1191075984, quaternaryOptionA, quaternaryOptionB);
        SetupOption(resources, quaternaryOptionA, -1191076079, -1191083594, true, OnQuaternaryRadioChanged);
        SetupOption(resources, quaternaryOptionB, -1191076091, -1191083604, false, OnQuaternaryRadioChanged);
        SetupBitmapPanel(resources, bitmapPanel3, -1191076042, Color.Magenta, valueBox03, controlCheck06, secondCheckBox, firstCheckBox);
        SetupComboBox(resources, valueBox03, -1191075888, 1, 0, null, OnSelectorChanged);
        SetupCheckBox(resources, controlCheck06, -1191075892, OnControlChanged);
        SetupCheckBox(resources, secondCheckBox, -1191075867, OnSecondCheckBoxChanged);
        SetupCheckBox(resources, firstCheckBox, -1191075940, OnFirstCheckBoxChanged);
        SetupCheckBox(resources, quantizeCheck20, -1191089682, OnQuantizeChanged);
        SetupGroupPanel(resources, groupPanel3, -1191104448, secondaryOptionA, secondaryOptionB);
        SetupOption(resources, secondaryOptionA, -1191075916, -1191083594, true, OnSecondaryRadioChanged);
        SetupOption(resources, secondaryOptionB, -1191075927, -1191083604, false, OnSecondaryRadioChanged);
        SetupCheckBox(resources, controlCheck07, -1191104491, OnControlChanged);
        SetupComboBox(resources, valueBox48, -1191076773, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox47, -1191076787, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupBitmapPanel(resources, bitmapPanel4, -1191076740, Color.Magenta, label08, controlCheck08, controlCheck09, controlCheck10, controlCheck11);
        SetupLabel(resources, label08, -1191076754);
        SetupCheckBox(resources, controlCheck08, -1191103581, OnControlChanged);
        SetupCheckBox(resources, controlCheck09, -1191103602, OnControlChanged);
        SetupCheckBox(resources, controlCheck10, -1191103588, OnControlChanged);
        SetupCheckBox(resources, controlCheck11, -1191103509, OnControlChanged);
        SetupGroupPanel(resources, groupPanel4, -1191104501, modeOptionA, modeOptionB);
        SetupOption(resources, modeOptionA, -1191076835, -1191083604, false, OnModeRadioChanged);
        SetupOption(resources, modeOptionB, -1191076856, -1191083594, true, OnModeRadioChanged);
        SetupKnob(resources, amountKnob01, -1191089849, -1191089849, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox46, -1191076807, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupCheckBox(resources, controlCheck12, -1191104474, OnControlChanged);
        SetupBitmapPanel(resources, bitmapPanel5, -1191076821, Color.Magenta, controlCheck13, label09, controlCheck14, controlCheck15, controlCheck16, controlCheck17);
        SetupCheckBox(resources, controlCheck13, -1191097011, OnControlChanged);
        SetupLabel(resources, label09, -1191076645);
        SetupCheckBox(resources, controlCheck14, -1191097000, OnControlChanged);
        SetupCheckBox(resources, controlCheck15, -1191097180, OnControlChanged);
        SetupCheckBox(resources, controlCheck16, -1191097165, OnControlChanged);
        SetupCheckBox(resources, controlCheck17, -1191097185, OnControlChanged);
        SetupComboBox(resources, valueBox45, -1191076666, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob02, -1191089990, -1191089990, SixBitTicks(), OnAmountChanged);
        SetupBitmapPanel(resources, bitmapPanel6, -1191076615, Color.Magenta, label10, controlCheck18, controlCheck19, controlCheck20, controlCheck21);
        SetupLabel(resources, label10, -1191076631);
        SetupCheckBox(resources, controlCheck18, -1191096406, OnControlChanged);
        SetupCheckBox(resources, controlCheck19, -1191096435, OnControlChanged);
        SetupCheckBox(resources, controlCheck20, -1191096338, OnControlChanged);
        SetupCheckBox(resources, controlCheck21, -1191096335, OnControlChanged);
        SetupCheckBox(resources, controlCheck22, -1191097123, OnControlChanged);
        SetupComboBox(resources, valueBox44, -1191076716, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox43, -1191076730, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob03, -1191090044, -1191090044, SixBitTicks(), OnAmountChanged);
        SetupBitmapPanel(resources, pageFourPanel, -1191076679, null, pageFourButton1, pageFourButton2, pageFourButton3);
        SetupPageButton(resources, pageFourButton1, -1191076696, true, OnPageFourSelected);
        SetupPageButton(resources, pageFourButton2, -1191076522, false, OnPageFourSelected);
        SetupPageButton(resources, pageFourButton3, -1191076540, false, OnPageFourSelected);
        SetupCheckBox(resources, controlCheck23, -1191097098, OnControlChanged);
        SetupComboBox(resources, valueBox42, -1191076494, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupBitmapPanel(resources, pageThreePanel, -1191076508, null, pageThreeButton1, pageThreeButton2, pageThreeButton3, pageThreeButton4);
        SetupPageButton(resources, pageThreeButton1, -1191076588, true, OnPageThreeSelected);
        SetupPageButton(resources, pageThreeButton2, -1191076605, false, OnPageThreeSelected);
        SetupPageButton(resources, pageThreeButton3, -1191076594, false, OnPageThreeSelected);
        SetupPageButton(resources, pageThreeButton4, -1191076547, false, OnPageThreeSelected);
        SetupComboBox(resources, valueBox41, -1191076568, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupCheckBox(resources, controlCheck24, -1191097310, OnControlChanged);
        SetupCheckBox(resources, controlCheck25, -1191097333, OnControlChanged);
        SetupKnob(resources, amountKnob04, -1191089938, -1191089938, SixBitTicks(), OnAmountChanged);
        resources.ApplyResources(controlCheck26, StringResolver.ResolveString(-1191101615));
        controlCheck26.ForeColor = Color.White;
        controlCheck26.Maximum = 1;
        controlCheck26.Minimum = 0;
        controlCheck26.Name = StringResolver.ResolveString(-1191101615);
        controlCheck26.Step = 1;
        controlCheck26.Tag = StringResolver.ResolveString(-1191101615);
        controlCheck26.UseVisualStyleBackColor = false;
        controlCheck26.Value = 0;
        controlCheck26.CheckedChanged += OnControlChanged;
        SetupComboBox(resources, valueBox40, -1191076389, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox39, -1191076403, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob01, -1191076356, -1191076356, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox38, -1191076370, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, amountKnob05, -1191089928, -1191089928, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox37, -1191076480, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob02, -1191076429, -1191076429, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob03, -1191076445, -1191076445, SevenBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob06, -1191089982, -1191089982, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, knob04, -1191077292, -1191077292, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox36, -1191077306, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupCheckBox(resources, controlCheck27, -1191101770, OnControlChanged);
        SetupComboBox(resources, valueBox35, -1191077256, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob07, -1191090132, -1191090132, SixBitTicks(), OnAmountChanged);
        SetupCheckBox(resources, controlCheck28, -1191101793, OnControlChanged);
        toolTip.SetToolTip(controlCheck28, resources.GetString(StringResolver.ResolveString(-1191077269)));
        SetupKnob(resources, knob05, -1191104414, -1191104414, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox34, -1191077366, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox33, -1191077316, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob06, -1191104427, -1191104427, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob07, -1191077329, -1191077183, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob08, -1191090122, -1191090122, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox32, -1191077129, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox31, -1191077143, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob08, -1191077224, -1191077238, SixBitTicks(), RefreshControlValue);
        SetupBitmapPanel(resources, pageTwoPanel, -1191077216, null, pageTwoButton1, pageTwoButton2, pageTwoButton3, pageTwoButton4, pageTwoButton5);
        SetupPageButton(resources, pageTwoButton1, -1191077039, false, OnPageTwoSelected);
        SetupPageButton(resources, pageTwoButton2, -1191077027, true, OnPageTwoSelected);
        SetupPageButton(resources, pageTwoButton3, -1191077047, false, OnPageTwoSelected);
        SetupPageButton(resources, pageTwoButton4, -1191077003, false, OnPageTwoSelected);
        SetupPageButton(resources, pageTwoButton5, -1191077023, false, OnPageTwoSelected);
        SetupKnob(resources, knob09, -1191077011, -1191077089, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob09, -1191090176, -1191090176, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, knob10, -1191077067, -1191077081, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox30, -1191076899, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, knob11, -1191076913, -1191076895, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob12, -1191097237, -1191097237, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox29, -1191076969, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob10, -1191090070, -1191090070, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, knob13, -1191076986, -1191076986, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox28, -1191076936, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, knob14, -1191097319, -1191097319, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob15, -1191097223, -1191097223, CenteredTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox27, -1191076950, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob16, -1191077795, -1191077795, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob11, -1191090060, -1191090060, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox26, -1191077810, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, knob17, -1191077791, -1191077791, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox25, -1191077867, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob18, -1191077883, -1191077883, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob12, -1191089669, -1191089669, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, knob19, -1191077831, -1191077831, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob20, -1191077845, -1191077845, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox24, -1191077668, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox23, -1191077681, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, secondaryToggles, -1191097271, -1191097271, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob21, -1191103499, -1191103499, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob13, -1191089724, -1191089724, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox22, -1191077633, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox21, -1191077650, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, knob22, -1191103521, -1191103521, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, amountKnob14, -1191089711, -1191089711, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox20, -1191077730, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, knob23, -1191103712, -1191103712, SixBitTicks(), RefreshControlValue);
        SetupBitmapPanel(resources, pageOnePanel, -1191077711, null, pageOneButton1, pageOneButton2, pageOneButton3, pageOneButton4, pageOneButton5);
        SetupPageButton(resources, pageOneButton1, -1191077698, false, OnPageOneSelected);
        SetupPageButton(resources, pageOneButton2, -1191077718, true, OnPageOneSelected);
        SetupPageButton(resources, pageOneButton3, -1191077546, false, OnPageOneSelected);
        SetupPageButton(resources, pageOneButton4, -1191077566, false, OnPageOneSelected);
        SetupPageButton(resources, pageOneButton5, -1191077554, false, OnPageOneSelected);
        SetupKnob(resources, knob24, -1191101807, -1191101807, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob25, -1191103693, -1191103693, SevenBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox19, -1191077510, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob15, -1191089862, -1191089862, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, primaryToggles, -1191101745, -1191101745, SixBitTicks(), RefreshControlValue);
        SetupKnob(resources, knob26, -1191101622, -1191101622, SixBitTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox18, -1191077526, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, knob27, -1191101697, -1191101697, CenteredTicks(), RefreshControlValue);
        SetupComboBox(resources, valueBox17, -1191077603, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob16, -1191090111, -1191090111, SixBitTicks(), OnAmountChanged);
        SetupKnob(resources, amountKnob17, -1191089913, -1191089913, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox09, -1191077619, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupComboBox(resources, valueBox16, -1191077571, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox10, -1191077588, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupComboBox(resources, valueBox15, -1191077409, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob18, -1191089904, -1191089904, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox14, -1191077425, 1, 0, PopulateDestinationList, OnDestinationChanged);
        SetupKnob(resources, amountKnob19, -1191089840, -1191089840, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox13, -1191077378, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupComboBox(resources, valueBox11, -1191077394, 27, 27, PopulateSourceList, OnSourceChanged);
        SetupKnob(resources, amountKnob20, -1191089795, -1191089795, SixBitTicks(), OnAmountChanged);
        SetupComboBox(resources, valueBox12, -1191077474, 1, 0, PopulateDestinationList, OnDestinationChanged);
        resources.ApplyResources(activityLightBar, StringResolver.ResolveString(-1191077455));
        activityLightBar.BorderColor(Color.FromArgb(44, 44, 52));
        activityLightBar.SegmentCount(3);
        activityLightBar.OffColor(Color.FromArgb(54, 54, 62));
        activityLightBar.Name = StringResolver.ResolveString(-1191077455);

        AllowDrop = true;
        resources.ApplyResources(this, StringResolver.ResolveString(-1191077466));
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.FromArgb(54, 54, 62);
        Controls.AddRange(new Control[]
        {
            activityLightBar, mainMenu, storeButton, stepBackButton, quantizeCheck01, quantizeCheck02, quantizeCheck03, saveButton,
            quantizeCheck04, openButton, randomizeButton, programButton, stepForwardButton, globalSettingsButton, valueBox07,
            quantizeCheck05, label02, valueBox08, quantizeCheck06, groupPanel1, quantizeCheck07, quantizeCheck08, quantizeCheck09,
            quantizeCheck10, label01, valueBox05, quantizeCheck11, statusPanel, quantizeCheck12, quantizeCheck13, valueBox02,
            quantizeCheck14, bitmapPanel1, valueBox06, controlCheck02, quantizeCheck15, quantizeCheck16, valueBox01,
            quantizeCheck17, quantizeCheck18, quantizeCheck19, bitmapPanel2, groupPanel2, label06, bitmapPanel3, quantizeCheck20,
            groupPanel3, controlCheck07, valueBox48, valueBox47, bitmapPanel4, groupPanel4, amountKnob01, valueBox46,
            controlCheck12, bitmapPanel5, valueBox45, amountKnob02, bitmapPanel6, controlCheck22, valueBox44, valueBox43,
            amountKnob03, pageFourPanel, controlCheck23, valueBox42, pageThreePanel, valueBox41, controlCheck24,
            controlCheck25, amountKnob04, controlCheck26, valueBox40, valueBox39, knob01, valueBox38, amountKnob05,
            valueBox37, knob02, knob03, amountKnob06, knob04, valueBox36, controlCheck27, valueBox35, amountKnob07,
            controlCheck28, knob05, valueBox34, valueBox33, knob06, knob07, amountKnob08, valueBox32, valueBox31, knob08,
            pageTwoPanel, knob09, amountKnob09, knob10, valueBox30, knob11, knob12, valueBox29, amountKnob10, knob13,
            valueBox28, knob14, knob15, valueBox27, knob16, amountKnob11, valueBox26, knob17, valueBox25, knob18,
            amountKnob12, knob19, knob20, valueBox24, valueBox23, secondaryToggles, knob21, amountKnob13, valueBox22,
            valueBox21, knob22, amountKnob14, valueBox20, knob23, pageOnePanel, knob24, knob25, valueBox19, amountKnob15,
            primaryToggles, knob26, valueBox18, knob27, valueBox17, label03, amountKnob16, amountKnob17, valueBox09,
            valueBox16, valueBox10, valueBox15, amountKnob18, valueBox14, label04, amountKnob19, label05, valueBox13,
            valueBox11, amountKnob20, valueBox12
        });
        DoubleBuffered = true;
        ForeColor = SystemColors.ControlText;
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MainMenuStrip = mainMenu;
        MaximizeBox = false;
        Name = StringResolver.ResolveString(-1191078318);
        SizeGripStyle = SizeGripStyle.Hide;
        Tag = string.Empty;

        contextMenu.ResumeLayout(false);
        mainMenu.ResumeLayout(false);
        mainMenu.PerformLayout();
        groupPanel1.ResumeLayout(false);
        groupPanel1.PerformLayout();
        bitmapPanel1.ResumeLayout(false);
        bitmapPanel1.PerformLayout();
        bitmapPanel2.ResumeLayout(false);
        bitmapPanel2.PerformLayout();
        groupPanel2.ResumeLayout(false);
        groupPanel2.PerformLayout();
        bitmapPanel3.ResumeLayout(false);
        bitmapPanel3.PerformLayout();
        groupPanel3.ResumeLayout(false);
        groupPanel3.PerformLayout();
        bitmapPanel4.ResumeLayout(false);
        bitmapPanel4.PerformLayout();
        groupPanel4.ResumeLayout(false);
        groupPanel4.PerformLayout();
        bitmapPanel5.ResumeLayout(false);
        bitmapPanel5.PerformLayout();
        bitmapPanel6.ResumeLayout(false);
        bitmapPanel6.PerformLayout();
        pageFourPanel.ResumeLayout(false);
        pageFourPanel.PerformLayout();
        pageThreePanel.ResumeLayout(false);
        pageThreePanel.PerformLayout();
        pageTwoPanel.ResumeLayout(false);
        pageTwoPanel.PerformLayout();
        pageOnePanel.ResumeLayout(false);
        pageOnePanel.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    private static int[] SixBitTicks()
    {
        return new int[] { 0, 7, 14, 21, 28, 35, 42, 49, 56, 63 };
    }

    private static int[] SevenBitTicks()
    {
        return new int[] { 0, 15, 29, 43, 57, 71, 85, 99, 113, 127 };
    }

    private static int[] CenteredTicks()
    {
        return new int[] { -31, -24, -18, -12, -6, 0, 7, 13, 19, 25, 31 };
    }

    private static void SetupMenuItem(ComponentResourceManager resources, ToolStripItem item, int key, EventHandler click)
    {
        string name = StringResolver.ResolveString(key);
        item.Name = name;
        resources.ApplyResources(item, name);
        if (click != null)
            item.Click += click;
    }

    private static void SetupLabel(ComponentResourceManager resources, Label label, int key)
    {
        string name = StringResolver.ResolveString(key);
        resources.ApplyResources(label, name);
        label.BackColor = Color.Transparent;
        label.ForeColor = Color.White;
        label.Name = name;
    }

    private void SetupImageButton(ComponentResourceManager resources, ImageButton button, Image background, Image pressed, Image hover, int key, int toolTipKey, EventHandler click)
    {
        string name = StringResolver.ResolveString(key);
        button.BackColor = Color.Transparent;
        button.BackgroundImage = background;
        resources.ApplyResources(button, name);
        button.PressedImage = pressed;
        button.FlatAppearance.BorderSize = 0;
        button.FlatAppearance.MouseDownBackColor = Color.Transparent;
        button.FlatAppearance.MouseOverBackColor = Color.Transparent;
        button.HoverImage = hover;
        button.Name = name;
        toolTip.SetToolTip(button, resources.GetString(StringResolver.ResolveString(toolTipKey)));
        button.UseVisualStyleBackColor = false;
        button.Click += click;
    }

    private static void SetupCheckBox(ComponentResourceManager resources, DimmableCheckBox box, int key, EventHandler changed)
    {
        string name = StringResolver.ResolveString(key);
        resources.ApplyResources(box, name);
        box.BackColor = Color.Black;
        box.ForeColor = Color.White;
        box.Maximum = 1;
        box.Minimum = 0;
        box.Name = name;
        box.Step = 1;
        box.Tag = name;
        box.UseVisualStyleBackColor = false;
        box.Value = 0;
        box.CheckedChanged += changed;
    }

    private static void SetupComboBox(ComponentResourceManager resources, ComboSelector combo, int key, int maximum, int value, EventHandler dropDown, EventHandler committed)
    {
        string name = StringResolver.ResolveString(key);
        combo.BackColor = Color.FromArgb(54, 54, 62);
        combo.DropDownStyle = ComboBoxStyle.DropDownList;
        resources.ApplyResources(combo, name);
        combo.ForeColor = Color.White;
        combo.FormattingEnabled = true;
        combo.Maximum = maximum;
        combo.Minimum = 0;
        combo.Name = name;
        combo.Step = 1;
        combo.Tag = name;
        combo.Value = value;
        if (dropDown != null)
            combo.DropDown += dropDown;
        combo.SelectionChangeCommitted += committed;
    }

    private void SetupGroupPanel(ComponentResourceManager resources, GroupPanel group, int key, params Control[] children)
    {
        string name = StringResolver.ResolveString(key);
        group.BackColor = Color.Magenta;
        resources.ApplyResources(group, name);
        foreach (Control child in children)
            group.Controls.Add(child);
        group.Maximum = 1;
        group.Minimum = 0;
        group.Name = name;
        group.Step = 1;
        group.Tag = name;
        group.Value = 0;
        group.AddModeChanged(new GroupPanel.ModeChangeHandler(RefreshControlValue));
    }

    private static void SetupOption(ComponentResourceManager resources, RadioOption option, int key, int tagKey, bool isChecked, EventHandler changed)
    {
        string name = StringResolver.ResolveString(key);
        resources.ApplyResources(option, name);
        option.BackColor = Color.Black;
        if (isChecked)
        {
            option.Checked = true;
            option.TabStop = true;
        }
        option.ForeColor = Color.White;
        option.Name = name;
        option.Tag = StringResolver.ResolveString(tagKey);
        option.UseVisualStyleBackColor = false;
        option.CheckedChanged += changed;
    }

    private static void SetupBitmapPanel(ComponentResourceManager resources, BitmapPanel panel, int key, Color? backColor, params Control[] children)
    {
        string name = StringResolver.ResolveString(key);
        if (backColor.HasValue)
            panel.BackColor = backColor.Value;
        resources.ApplyResources(panel, name);
        foreach (Control child in children)
            panel.Controls.Add(child);
        panel.Name = name;
    }

    private void SetupPageButton(ComponentResourceManager resources, RadioButton button, int key, bool isChecked, EventHandler click)
    {
        string name = StringResolver.ResolveString(key);
        resources.ApplyResources(button, name);
        button.BackColor = Color.FromArgb(54, 54, 62);
        if (isChecked)
        {
            button.Checked = true;
            button.TabStop = true;
        }
        button.ContextMenuStrip = contextMenu;
        button.FlatAppearance.BorderColor = Color.FromArgb(102, 181, 255);
        button.FlatAppearance.CheckedBackColor = Color.FromArgb(77, 77, 85);
        button.FlatAppearance.MouseDownBackColor = Color.FromArgb(77, 77, 85);
        button.FlatAppearance.MouseOverBackColor = Color.FromArgb(77, 77, 85);
        button.ForeColor = Color.FromArgb(102, 181, 255);
        button.Name = name;
        button.Tag = name;
        button.UseVisualStyleBackColor = false;
        button.Click += click;
    }

    private void SetupKnob(ComponentResourceManager resources, KnobControl knob, int key, int tagKey, int[] ticks, KnobControl.ValueChangedHandler changed)
    {
        string name = StringResolver.ResolveString(key);
        resources.ApplyResources(knob, name);
        knob.Maximum = ticks[ticks.Length - 1];
        knob.Minimum = ticks[0];
        knob.Name = name;
        knob.TickPositions(ticks);
        knob.Mode(DragMode.Vertical);
        knob.Step = 1;
        knob.Tag = StringResolver.ResolveString(tagKey);
        knob.Value = 0;
        knob.AddValueChanged(changed);
        knob.MouseDown += OnControlMouseDown;
        knob.MouseUp += OnControlMouseUp;
    }
}

-- The workflow tables in SQLite. Create a database with: sqlite3 workflow.db < src/Workflow.sql
CREATE TABLE WorkflowTaskHandler (
    WorkflowTaskHandlerID integer PRIMARY KEY,
    WorkflowID integer NOT NULL,
    HandlerTypeName nvarchar NOT NULL,
    MethodName nvarchar NOT NULL,
    IsCancelled bit NOT NULL DEFAULT 0,
    CreatedByID integer NOT NULL,
    CreatedDate datetime NOT NULL DEFAULT (datetime('now','localtime')),
    UpdatedByID integer NOT NULL,
    UpdatedDate datetime NOT NULL DEFAULT (datetime('now','localtime'))
);

CREATE TABLE WorkflowTaskHandlerSetting (
    WorkflowTaskHandlerSettingID integer PRIMARY KEY,
    WorkflowTaskHandlerID integer NOT NULL REFERENCES WorkflowTaskHandler (WorkflowTaskHandlerID),
    SettingKey nvarchar NOT NULL,
    SettingValue nvarchar
);

CREATE TABLE WorkflowTemplateStep (
    WorkflowTemplateStepID integer PRIMARY KEY,
    WorkflowTemplateID integer NOT NULL,
    WorkflowTemplateStepTypeID smallint NOT NULL,
    Branch float NOT NULL DEFAULT 0,
    Step float NOT NULL DEFAULT 0,
    StepParent float NOT NULL DEFAULT 0,
    StepNext float NOT NULL DEFAULT 0,
    StepNextPossibles nvarchar,
    StepTitle nvarchar,
    StepDescription nvarchar,
    StepDurationWarning int NOT NULL DEFAULT 0,
    StepDurationOvertime int NOT NULL DEFAULT 0,
    StepApplicationRoles nvarchar,
    StepReassignRoles nvarchar,
    IsDefaultStep bit NOT NULL DEFAULT 0,
    WorkflowTaskHandlerID integer REFERENCES WorkflowTaskHandler (WorkflowTaskHandlerID),
    IsRequiredXml nvarchar,
    IsRequiredScript nvarchar,
    CanAutoExpire bit NOT NULL DEFAULT 0,
    IsEmailRequired bit NOT NULL DEFAULT 0
);

CREATE TABLE WorkflowInstanceTask (
    WorkflowInstanceTaskID integer PRIMARY KEY,
    WorkflowInstanceID integer NOT NULL,
    WorkflowInstanceTaskStatusID smallint NOT NULL,
    WorkflowInstanceTaskStateID smallint,
    WorkflowTemplateStepID integer NOT NULL REFERENCES WorkflowTemplateStep (WorkflowTemplateStepID),
    DateWarning datetime,
    DateDue datetime,
    DateCompleted datetime,
    AssignedToID integer NOT NULL,
    CompletedByID integer,
    Description nvarchar,
    Comments nvarchar,
    CreatedByID integer NOT NULL,
    CreatedDate datetime NOT NULL DEFAULT (datetime('now','localtime')),
    UpdatedByID integer NOT NULL,
    UpdatedDate datetime NOT NULL DEFAULT (datetime('now','localtime')),
    DelegatedFromID integer,
    EscalatedFromID integer
);

-- 共通のテーブルです（フレームワークの共通ビジネスコンポーネントが使います）。
-- public スキーマのテーブルはすべてのデータ領域で共有します。"Common_App_AreaUser" はデータ領域ごとのテーブルで、
-- 01_acc.sql と同じく、データ領域のスキーマを search_path の先頭にして 01_acc.sql より先に実行します。
-- 何度実行してもかまいません。同時に実行されたときは、このロックで一つずつ実行します。
SELECT pg_advisory_xact_lock(4242);

CREATE TABLE IF NOT EXISTS public."Common_App_DataArea" (
    "Name" varchar(63) NOT NULL,
    "Status" integer NOT NULL DEFAULT 0,
    "DataVersion" varchar,
    "AreaType" varchar,
    "CompanyCode" varchar,
    "CompanyName" varchar,
    "CompanyKana" varchar,
    "CompanyDescription" varchar,
    "CompanyType" smallint NOT NULL DEFAULT 0,
    "CompanyTerm" integer NOT NULL DEFAULT 0,
    "CompanyTermStart" integer NOT NULL DEFAULT 0,
    "CompanyTermEnd" integer NOT NULL DEFAULT 0,
    "CompanyKoyomi" integer NOT NULL DEFAULT 0,
    "IntegrationId" varchar,
    "CompanyChainId" varchar,
    "IdentityName" varchar,
    "CompanyInt1" integer NOT NULL DEFAULT 0,
    "CompanyInt2" integer NOT NULL DEFAULT 0,
    "CompanyInt3" integer NOT NULL DEFAULT 0,
    "CompanyInt4" integer NOT NULL DEFAULT 0,
    "CompanyInt5" integer NOT NULL DEFAULT 0,
    "CompanyString1" varchar,
    "CompanyString2" varchar,
    "CompanyString3" varchar,
    "CompanyString4" varchar,
    "CompanyString5" varchar,
    "UpdateTime" timestamp NOT NULL DEFAULT now(),
    CONSTRAINT "PK_Common_App_DataArea" PRIMARY KEY ("Name")
);

CREATE TABLE IF NOT EXISTS public."Common_App_DataAreaAddin" (
    "DataArea" varchar(63) NOT NULL,
    "Addin" varchar NOT NULL,
    "DataVersion" varchar,
    CONSTRAINT "PK_Common_App_DataAreaAddin" PRIMARY KEY ("DataArea", "Addin"),
    CONSTRAINT "FK_Common_App_DataAreaAddin_DataArea" FOREIGN KEY ("DataArea") REFERENCES public."Common_App_DataArea" ("Name") ON DELETE CASCADE
);
ALTER TABLE public."Common_App_DataAreaAddin" ADD COLUMN IF NOT EXISTS "DataVersion" varchar;

CREATE TABLE IF NOT EXISTS public."Common_App_SystemUser" (
    "UserId" varchar NOT NULL,
    "Name" varchar,
    "ShortName" varchar,
    "AppCertify" integer NOT NULL DEFAULT 0,
    "AppUserLevel" integer NOT NULL DEFAULT 0,
    "Deleted" boolean NOT NULL DEFAULT false,
    CONSTRAINT "PK_Common_App_SystemUser" PRIMARY KEY ("UserId")
);

CREATE TABLE IF NOT EXISTS public."Common_App_ProgramLevel" (
    "Id" serial NOT NULL,
    "DataArea" varchar(63) NOT NULL,
    "ProgramId" varchar NOT NULL,
    "Level" smallint NOT NULL DEFAULT 0,
    CONSTRAINT "PK_Common_App_ProgramLevel" PRIMARY KEY ("Id"),
    CONSTRAINT "UK_Common_App_ProgramLevel_DataArea_ProgramId" UNIQUE ("DataArea", "ProgramId")
);

CREATE TABLE IF NOT EXISTS public."Common_App_UserProfile" (
    "UserId" varchar NOT NULL,
    "DataArea" varchar(63) NOT NULL DEFAULT '',
    "ProfileKey" varchar NOT NULL,
    "ProfileValue" varchar,
    CONSTRAINT "PK_Common_App_UserProfile" PRIMARY KEY ("UserId", "DataArea", "ProfileKey")
);

CREATE TABLE IF NOT EXISTS public."Common_LogOnInfo" (
    "UserId" varchar NOT NULL,
    "DataArea" varchar(63) NOT NULL,
    "LogOnTime" timestamp NOT NULL DEFAULT now(),
    CONSTRAINT "PK_Common_LogOnInfo" PRIMARY KEY ("UserId", "DataArea")
);

CREATE TABLE IF NOT EXISTS public."Common_ExclusiveRecord" (
    "Id" serial NOT NULL,
    "Name" varchar NOT NULL,
    "TargetKey" varchar NOT NULL,
    "UserId" varchar,
    "CallerId" varchar,
    "ProgramDetails" varchar,
    "LockTime" timestamp NOT NULL DEFAULT now(),
    "DataArea" varchar NOT NULL DEFAULT '',
    CONSTRAINT "PK_Common_ExclusiveRecord" PRIMARY KEY ("Id"),
    CONSTRAINT "UK_Common_ExclusiveRecord_DataArea_Name_TargetKey" UNIQUE ("DataArea", "Name", "TargetKey")
);
-- ロックはデータ領域ごと ("DataArea" はログオン中のデータ領域、無ければ空)。以前の表 (領域の列なし) はここで移す。
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM information_schema.columns WHERE table_schema = 'public' AND table_name = 'Common_ExclusiveRecord' AND column_name = 'DataArea') THEN
        ALTER TABLE public."Common_ExclusiveRecord" ADD COLUMN "DataArea" varchar NOT NULL DEFAULT '', DROP CONSTRAINT "UK_Common_ExclusiveRecord_Name_TargetKey",
            ADD CONSTRAINT "UK_Common_ExclusiveRecord_DataArea_Name_TargetKey" UNIQUE ("DataArea", "Name", "TargetKey");
    END IF;
END $$;

CREATE TABLE IF NOT EXISTS public."Common_ExclusiveProcess" (
    "Id" serial NOT NULL,
    "ProgramId" varchar NOT NULL,
    "UserId" varchar,
    "CallerId" varchar,
    "LockTime" timestamp NOT NULL DEFAULT now(),
    CONSTRAINT "PK_Common_ExclusiveProcess" PRIMARY KEY ("Id"),
    CONSTRAINT "UK_Common_ExclusiveProcess_ProgramId" UNIQUE ("ProgramId")
);

CREATE TABLE IF NOT EXISTS public."Common_OperationLog" (
    "Id" serial NOT NULL,
    "EntryTime" timestamp NOT NULL,
    "UserId" varchar,
    "DataArea" varchar(63),
    "ProgramId" varchar,
    "Type" integer NOT NULL,
    "Level" integer NOT NULL DEFAULT 0,
    "Summary" varchar,
    "TargetEntityName" varchar,
    "ForSystem" boolean NOT NULL DEFAULT false,
    CONSTRAINT "PK_Common_OperationLog" PRIMARY KEY ("Id")
);

CREATE TABLE IF NOT EXISTS public."Common_OperationLogDetail" (
    "OperationLogId" integer NOT NULL,
    "RowNo" integer NOT NULL,
    "ItemName" varchar,
    "OldValue" varchar,
    "NewValue" varchar,
    CONSTRAINT "PK_Common_OperationLogDetail" PRIMARY KEY ("OperationLogId", "RowNo"),
    CONSTRAINT "FK_Common_OperationLogDetail_OperationLogId" FOREIGN KEY ("OperationLogId") REFERENCES public."Common_OperationLog" ("Id") ON DELETE CASCADE
);

CREATE TABLE IF NOT EXISTS "Common_App_AreaUser" (
    "Id" integer NOT NULL,
    "UserId" varchar NOT NULL,
    "NameCache" varchar,
    "ShortNameCache" varchar,
    "AppCertifyCache" integer NOT NULL DEFAULT 0,
    "AppUserLevelCache" integer NOT NULL DEFAULT 0,
    "ProgramLevel" smallint NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "UpdateTime" timestamp NOT NULL DEFAULT now(),
    CONSTRAINT "PK_Common_App_AreaUser" PRIMARY KEY ("Id"),
    CONSTRAINT "UK_Common_App_AreaUser_UserId" UNIQUE ("UserId")
);

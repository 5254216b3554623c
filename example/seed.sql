-- Example seed of the approval database: the companies' names.
INSERT INTO [CSCOM] ([AUDTORG], [CONAME]) VALUES ('SAMLTD', 'Sample Company Limited');
INSERT INTO [CSCOM] ([AUDTORG], [CONAME]) VALUES ('SAMINC', 'Sample Company Incorporated');

/* Device models (.\Databases\sg_devices.sdf, connection "dev"): the models of each device kind and their
   commands, read by gsDevicesData. The rows: one generic serial model (port kind 0) for each kind that the
   devices page sets up, with the commands its driver reads; the ones sent to the device are hex text. */
CREATE TABLE devices (device_kind nvarchar(20) NOT NULL, device_codigo nvarchar(50) NOT NULL, device_name nvarchar(60), device_port numeric(18,0), device_image image, CONSTRAINT PK_devices PRIMARY KEY (device_kind, device_codigo));
GO
CREATE TABLE commands (command_device_kind nvarchar(20) NOT NULL, command_device_codigo nvarchar(50) NOT NULL, command nvarchar(50) NOT NULL, value nvarchar(255), CONSTRAINT PK_commands PRIMARY KEY (command_device_kind, command_device_codigo, command));
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('PRT', 'GENERICO', 'Genérica ESC/POS', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('PRT', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('PRT', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('PRT', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('PRT', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('PRT', 'GENERICO', 'LENGTH', '60');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('VFD', 'GENERICO', 'Genérico ESC/POS', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'CLEAR', '0C');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'POSITION', '1F24');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'COLS', '20');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('VFD', 'GENERICO', 'ROWS', '2');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('DRA', 'GENERICO', 'Genérico ESC/POS', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('DRA', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('DRA', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('DRA', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('DRA', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('DRA', 'GENERICO', 'OPENDRAWER', '1B70003232');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('SCN', 'GENERICO', 'Genérico', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCN', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCN', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCN', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCN', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('TEF', 'GENERICO', 'Genérico', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'TRANSACTION', '02');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('TEF', 'GENERICO', 'ACCEPTED', '00');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('SCA', 'GENERICO', 'Genérica', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'READVALUE', '570D');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'PARSERFROM', '0');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'PARSERLENGTH', '6');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('SCA', 'GENERICO', 'PARSERDEC', '1000');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('WAN', 'GENERICO', 'Genérico', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('WAN', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('WAN', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('WAN', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('WAN', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
INSERT INTO devices (device_kind, device_codigo, device_name, device_port) VALUES ('NNO', 'GENERICO', 'Punto de acceso NANO', 0);
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('NNO', 'GENERICO', 'DEFAULTSPEED', '9600');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('NNO', 'GENERICO', 'DEFAULTPARITY', 'None');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('NNO', 'GENERICO', 'DEFAULTBITS', '8');
GO
INSERT INTO commands (command_device_kind, command_device_codigo, command, value) VALUES ('NNO', 'GENERICO', 'DEFAULTSTOPBITS', '1');
GO
